// The video overlays, the model viewer and the 360 view through the Player: full-screen videos
// downloaded on a tap (OpenVideoFS to V5), a video on the page (OpenVideoCon3D), AbreVideoFULLS,
// VideoActions, EsceneManager and OrbitMouseC with their stored placement, Open360view and
// Camera360Control.
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test builds a scene as JSON, drives the player with text commands through a Harness, and
/// checks the logged output or the engine state that it reads back.
/// </summary>
public class VideoTests
{
	// The camera at the origin looks along +z; an overlay 10 units ahead is under the screen's centre.
	const string Camara = """{"name": "ARCamera", "tag": "MainCamera", "components": [{"type": "Camera"}]}""";
	/// <summary>
	/// The shared AR scene: the main camera, the database controller wired to the contents manager,
	/// the page image target, and the UI manager whose Loading bar and Logo the V4 and V5 video
	/// scripts use. The '@' values reference other objects by their path in the scene.
	/// </summary>
	const string Base = Camara + """
		, {"name": "DBController", "components": [{"type": "ControlDBV2", "dbName": "RAenIDB.sqlite", "cManager": "@ContetsManager"}]}
		, {"name": "ContetsManager", "components": [{"type": "ContetsManager", "imageTg": "@Pagina", "newUI": "@NewUI/UIManager"},
			{"type": "ActionsControler", "aumentados": [{"nombreObj": "Casa.unity3d"}]}]}
		, {"name": "NewUI", "children": [{"name": "UIManager", "components": [{"type": "UIControl", "loading": "@NewUI/UIManager/Loading", "logoBase": "@NewUI/UIManager/Logo"}], "children": [
			{"name": "Loading", "active": false, "children": [{"name": "Base", "children": [{"name": "Porcentaje", "components": [{"type": "Text"}]}]}, {"name": "Completo", "components": [{"type": "Image"}]}]},
			{"name": "Escaneando"}, {"name": "Logo", "components": [{"type": "Image"}]}]}]}
		, {"name": "NewGUI", "components": [{"type": "NewGUI"}]}
		""";

	public VideoTests ()
	{
		// Numbers in logged values, such as "32.8%" and "32.768", and the parsed placements all
		// need a decimal point. Tests that change the culture put it back to this.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
	}

	/// <summary>
	/// The page's progress display: its renderer and its Porcentaje text start disabled, and
	/// OpenVideoFS and V2 turn them on while downloading.
	/// </summary>
	const string Sec = """{"name": "VideoSec", "components": [{"type": "MeshRenderer", "enabled": false}], "children": [{"name": "Porcentaje", "components": [{"type": "MeshRenderer", "enabled": false}, {"type": "TextMesh"}]}]}""";

	// A page with its progress text and one overlay of that component.
	static string Pagina (string overlay)
	{
		// Callers must pass an overlay component object that is still open, as Video returns it.
		// The closing brace after it ends that object, so its type and fields join the BoxCollider
		// at (0, 0, 10).
		return "[" + Base + ", {\"name\": \"Pagina\", \"children\": [" + Sec + ", {\"name\": \"Overlay\", \"position\": [0, 0, 10], \"components\": [{\"type\": \"BoxCollider\", \"size\": [2, 2, 0.1]}, " + overlay + "}]}]}]";
	}

	/// <summary>
	/// The object is left unclosed so that Pagina can close it.
	/// </summary>
	static string Video (string tipo) { return "{\"type\": \"" + tipo + "\", \"urlBase\": \"http://cdn.example/videos/\", \"nombreVideo\": \"Clip.mp4\""; }

	// An .mp4 of 200000 bytes: the download spans four frames (64 KiB a frame).
	static byte[] Mp4 ()
	{
		byte[] b = new byte[200000];
		// A short header goes at the start and the remaining bytes stay zero. Only the length of
		// 200000 matters to the tests.
		Encoding.ASCII.GetBytes ("\0\0\0\u0018ftypmp42").CopyTo (b, 0);
		return b;
	}

	static Harness Servido (string escena)
	{
		Harness h = new Harness (escena).WithServer ();
		h.ServerFile ("files/videos/Clip.mp4", Mp4 ());
		// Two frames run before any tap, so the first tap finds the scene already started.
		h.Run ("frames 2");
		return h;
	}

	/// <summary>
	/// The version that ControlDBV2 has recorded for an overlay. The tests read -1 when nothing is
	/// recorded.
	/// </summary>
	static int Version (string nombre) { return GameObject.Find ("DBController").GetComponent<ControlDBV2> ().ExisteOverlay (nombre); }
	static string Clip (Harness h) { return Path.Combine (h.DataDir, "Clip.mp4"); }
	/// <summary>
	/// The centre of the 800x1280 screen, which lies over the page's overlay.
	/// </summary>
	const string Tap = "tap 400 640";

	/// <summary>
	/// Each scene type runs in its own harness. The first tap after two frames finds no local file,
	/// so it starts a download of 200000 bytes at 64 KiB a frame. After one frame 65536 of 200000
	/// bytes have arrived, which is 32.768%, shown with one decimal as 32.8%.
	/// </summary>
	[Fact]
	public void FsAndV2DownloadWithThePagePercentageThenPlayTheRecordedVideo ()
	{
		foreach (string tipo in new[] { "OpenVideoFS", "OpenVideoFSV2" })
			using (Harness h = Servido (Pagina (Video (tipo)))) {
				Assert.Contains ("--Se descargara Video", h.Run (Tap));
				Assert.Contains ("text = 32.8%", h.Run ("print Pagina/VideoSec/Porcentaje TextMesh text"));
				Assert.True (GameObject.Find ("Pagina/VideoSec").GetComponent<Renderer> ().enabled);
				// A second tap while the download runs must not start another one.
				Assert.DoesNotContain ("--Video a mostrar", h.Run (Tap));
				string fin = h.Run ("frames 4");
				Assert.Contains ("[Handheld.PlayFullScreenMovie] file://" + Clip (h), fin);
				Assert.Equal (200000, new FileInfo (Clip (h)).Length);
				Assert.Equal (1, Version ("Clip.mp4"));
				Assert.False (GameObject.Find ("Pagina/VideoSec").GetComponent<Renderer> ().enabled);
				// Once the file and its record exist, a tap plays it without downloading it again.
				string otra = h.Run (Tap);
				Assert.Contains ("--El archivo ya exite y se desplegara", otra);
				Assert.Contains ("[Handheld.PlayFullScreenMovie]", otra);
			}
	}

	/// <summary>
	/// The state number that NewGUI reports, trimmed of the newline in the output.
	/// </summary>
	static string Estado (Harness h) { return h.Run ("call NewGUI NewGUI GetIntEstadoActual").Trim (); }
	/// <summary>
	/// Whether the UI manager's Loading panel is active. V4 and V5 show their progress on it.
	/// </summary>
	static bool Barra { get { return GameObject.Find ("NewUI").transform.Find ("UIManager/Loading").gameObject.activeSelf; } }

	[Fact]
	public void V3ToV5ShowTheirLoadingStateIgnoreTapsWhileDownloadingAndPlay ()
	{
		foreach (string tipo in new[] { "OpenVideoFSV3", "OpenVideoFSV4", "OpenVideoFSV5" })
			using (Harness h = Servido (Pagina (Video (tipo)))) {
				Assert.Contains ("---rutaArchivo :" + Clip (h), h.Run (Tap));
				// V3 reports through NewGUI instead: state 1 while downloading, and a raw
				// percentage of 65536 / 200000 × 100 = 32.768.
				if (tipo == "OpenVideoFSV3") {
					Assert.Equal ("1", Estado (h));
					Assert.Contains ("porcentajeFloat = 32.768", h.Run ("print NewGUI NewGUI porcentajeFloat"));
				} else {
					Assert.True (Barra);
					Assert.Contains ("text = 32.8%", h.Run ("print NewUI/UIManager/Loading/Base/Porcentaje Text text"));
				}
				// A tap during the download is ignored: no second rutaArchivo line is logged.
				Assert.DoesNotContain ("---rutaArchivo", h.Run (Tap));
				// The tap took one more frame, so these two complete the four-frame download.
				Assert.Contains ("[Handheld.PlayFullScreenMovie] file://" + Clip (h), h.Run ("frames 2"));
				Assert.Equal (1, Version ("Clip.mp4"));
				if (tipo == "OpenVideoFSV3")
					Assert.Equal ("2", Estado (h));
				else
					Assert.False (Barra);
				string otra = h.Run (Tap);
				Assert.Contains ("[Handheld.PlayFullScreenMovie]", otra);
				Assert.DoesNotContain ("Se descargara", otra);
				// V5's Test shows the Loading bar again with its text reset to 0.0%.
				if (tipo == "OpenVideoFSV5") {
					h.Run ("call Pagina/Overlay OpenVideoFSV5 Test");
					Assert.True (Barra);
					Assert.Contains ("text = 0.0%", h.Run ("print NewUI/UIManager/Loading/Base/Porcentaje Text text"));
				}
			}
	}

	[Fact]
	public void AFailedDownloadIsNotKeptAndTheNextTapDownloadsAgain ()
	{
		// Every downloading component, the on-page OpenVideoCon3D included, handles a 404 the same
		// way.
		foreach (string tipo in new[] { "OpenVideoFS", "OpenVideoFSV2", "OpenVideoFSV3", "OpenVideoFSV4", "OpenVideoFSV5", "OpenVideoCon3D" })
			using (Harness h = new Harness (Pagina (Video (tipo))).WithServer ()) {
				// No file is served yet, so the download of the first tap fails.
				Assert.Contains ("404", h.Run ("frames 2", Tap, "frames 2"));
				Assert.False (File.Exists (Clip (h)));
				Assert.Equal (-1, Version ("Clip.mp4"));
				h.ServerFile ("files/videos/Clip.mp4", Mp4 ());
				// Five frames are enough for the four-frame download that this tap starts.
				h.Run (Tap, "frames 5");
				Assert.Equal (200000, new FileInfo (Clip (h)).Length);
				Assert.Equal (1, Version ("Clip.mp4"));
			}
	}

	/// <summary>
	/// The contents manager, whose playingVideo and trackLost flags these tests read and set.
	/// </summary>
	static ContetsManager Cm { get { return GameObject.Find ("ContetsManager").GetComponent<ContetsManager> (); } }

	[Fact]
	public void Con3DPlaysOnThePageAndForgetsAMissingFile ()
	{
		using (Harness h = Servido (Pagina (Video ("OpenVideoCon3D")))) {
			// OpenVideoCon3D plays through a VideoPlayer on the page rather than full screen. The
			// half-second wait lets playback start.
			string salida = h.Run (Tap, "frames 3", "wait 0.5");
			Assert.Contains ("[VideoPlayer] playing Clip.mp4 from 0 s", salida);
			Assert.DoesNotContain ("PlayFullScreenMovie", salida);
			Assert.Equal (1, Version ("Clip.mp4"));
			Transform video = GameObject.Find ("Pagina/Video").transform;
			// The Video object created under the page gets this scale.
			Assert.Equal (new Vector3 (80, 80, 100.03f), video.localScale);
			Assert.Equal (Clip (h), video.GetComponent<VideoPlaybackBehaviour> ().m_path);
			Assert.True (Cm.playingVideo);
			// a second tap replaces the Video and plays the new one
			Assert.Contains ("[VideoPlayer] playing Clip.mp4 from 0 s", h.Run (Tap, "frames 3", "wait 0.5"));
			// The file is removed behind the database's back. The next tap then drops the stale
			// record (-1) and marks the track lost.
			File.Delete (Clip (h));
			h.Run (Tap);
			Assert.Equal (-1, Version ("Clip.mp4"));
			Assert.True (Cm.trackLost);
		}
	}

	[Fact]
	public void AbreVideoFullsPlaysTheChosenFileThenReturnsToTheArScene ()
	{
		// An empty main scene plus VideoFS and RAScene. The chosen file name comes from the
		// Aumendato preference.
		using (Harness h = new Harness ("[]", ("VideoFS", """[{"name": "Video", "components": [{"type": "AbreVideoFULLS"}]}]"""), ("RAScene", "[]"))) {
			h.Load ();
			PlayerPrefs.SetString ("Aumendato", "Clip.mp4");
			// Without the file, AbreVideoFULLS only logs the path it wanted and stays in VideoFS.
			Assert.Contains ("PlayFSVideo: " + Clip (h), h.Run ("load VideoFS", "frames 2"));
			Assert.Equal ("VideoFS", Application.loadedLevelName);
			File.WriteAllBytes (Clip (h), Mp4 ());
			Assert.Contains ("[Handheld.PlayFullScreenMovie] " + Clip (h), h.Run ("load VideoFS", "frames 2"));
			Assert.Equal ("RAScene", Application.loadedLevelName);
		}
	}

	// Play at the centre, Stop to its right (x 622), and one whose target has no MovieControl to its left (x 178).
	static string Acciones (string tipo)
	{
		// The braces are doubled for string.Format. {1} is x at z = 10: at 2 units a side the tap
		// lands at 400 ± 221.7, which rounds to 622 and 178. Play uses action 0 and Stop action 1.
		string boton = "{{\"name\": \"{0}\", \"position\": [{1}, 0, 10], \"components\": [{{\"type\": \"BoxCollider\"}}, {{\"type\": \"" + tipo + "\", \"targetName\": \"{2}\", \"action\": {3}}}]}}";
		// Mudo targets Pagina, which has no MovieControl, so its targetReady stays false.
		return "[" + Base + ", " + string.Format (boton, "Play", 0, "Pantalla", 0) + ", " + string.Format (boton, "Stop", 2, "Pantalla", 1) + ", " + string.Format (boton, "Mudo", -2, "Pagina", 0)
			+ ", {\"name\": \"Pagina\"}, {\"name\": \"Pantalla\", \"components\": [{\"type\": \"VideoPlaybackBehaviour\"}, {\"type\": \"MovieControl\"}]}]";
	}

	[Fact]
	public void VideoActionsPlayAndStopAfterInitButNotWhileAVideoPlays ()
	{
		foreach (string tipo in new[] { "VideoActions", "VideoActionsV2" })
			using (Harness h = new Harness (Acciones (tipo))) {
				File.WriteAllBytes (Clip (h), Mp4 ());
				// Inicia2 prepares the screen's clip, but before Init the buttons ignore the tap
				// at the centre.
				Assert.DoesNotContain ("[VideoPlayer] playing", h.Run ("frames 2", "call Pantalla VideoPlaybackBehaviour Inicia2 " + Clip (h), "wait 0.5", Tap));
				foreach (string b in new[] { "Play", "Stop", "Mudo" })
					h.Run ("call " + b + " " + tipo + " Init");
				// Init runs on each button. Mudo's target lacks a MovieControl, so it is not
				// ready, and tapping it must not throw.
				Assert.Contains ("targetReady = False", h.Run ("print Mudo " + tipo + " targetReady"));
				Assert.DoesNotContain ("Exception", h.Run ("tap 178 640"));
				// VideoActions acts on the release, VideoActionsV2 on the press.
				Assert.Equal (tipo == "VideoActionsV2", h.Run ("down 400 640").Contains ("[VideoPlayer] playing Clip.mp4"));
				Assert.Equal (tipo == "VideoActions", h.Run ("up 400 640").Contains ("[VideoPlayer] playing Clip.mp4"));
				Assert.True (Cm.playingVideo);
				// Stop is refused while the contents manager says that a video is playing.
				Assert.DoesNotContain ("[VideoPlayer] paused", h.Run ("tap 622 640"));
				// Clearing the flag by hand lets the next Stop tap pause the clip.
				Cm.playingVideo = false;
				Assert.Contains ("[VideoPlayer] paused Clip.mp4", h.Run ("tap 622 640"));
			}
	}

	// ---- model viewer ----

	const string Db = """{"name": "DBController", "components": [{"type": "ControlDBV2", "dbName": "RAenIDB.sqlite"}]}""";
	/// <summary>
	/// The model viewer scene: EsceneManager reads placements through the database controller.
	/// </summary>
	const string Visor = "[" + Db + """, {"name": "Visor", "components": [{"type": "EsceneManager", "dbCtrl": "@DBController"}]}]""";
	/// <summary>
	/// The orbit viewer: the camera circles Centro at a starting distance of 30, with zoom limits
	/// 10 to 100 and a pitch range of −20° to 80°. The model goes under Base.
	/// </summary>
	const string Orbita = "[" + Db + """
		, {"name": "Base"}, {"name": "Centro"}, {"name": "Camara", "components": [{"type": "Camera"}, {"type": "OrbitMouseC", "target": "@Centro", "distance": 30,
			"xSpeed": 10, "ySpeed": 10, "yMinLimit": -20, "yMaxLimit": 80, "distanceMin": 10, "distanceMax": 100, "selectedCamera": "@Camara", "dbCtrl": "@DBController", "baseModelos": "@Base"}]}]
		""";
	/// <summary>
	/// The hierarchy of every bundle: a BOTONAZO Open360view button that would enable Interior and
	/// disable Exterior.
	/// </summary>
	const string Casa = """{"name": "Casa", "children": [{"name": "Boton", "components": [{"type": "Open360view", "tipoAccion": "BOTONAZO", "objHabilita": "@Casa/Interior", "objDesabilita": "@Casa/Exterior"}]}, {"name": "Interior", "active": false}, {"name": "Exterior"}]}""";

	// The chosen model (Aumendato) among the bundles in persistentDataPath; Casa's placement is stored (app version 3), Plano's for version 1, Cubo's not.
	static Harness Modelos ()
	{
		Harness h = new Harness ("[]", ("Visor", Visor), ("Orbita", Orbita));
		h.Load ();
		string db = Path.Combine (h.DataDir, "RAenIDB.sqlite");
		File.Copy (Path.Combine (Application.streamingAssetsPath, "RAenIDB.sqlite"), db);
		// Pooling=False releases the database file when the connection is disposed, before the
		// scenes open the same file.
		using (SqliteConnection c = new SqliteConnection ("Data Source=" + db + ";Pooling=False")) {
			c.Open ();
			SqliteCommand cmd = c.CreateCommand ();
			// Placements are stored as semicolon-separated text, with AppVersion 3 for Casa and
			// Medio and 1 for Plano. Cubo gets no row.
			cmd.CommandText = "INSERT INTO Overlays (Overlay, ID_Tipo_Overlay, Version, Posicion, Rotacion, Escala, AppVersion) VALUES ('Casa.unity3d', 1, 1, '1;2;3', '0;90;0', '2;2;2', 3), ('Plano.unity3d', 1, 1, '0;0;0', '0;0;0', '1;1;1', 1), ('Medio.unity3d', 1, 1, '0.5;1;0', '0;22.5;0', '1.5;1.5;1.5', 3)";
			cmd.ExecuteNonQuery ();
		}
		foreach (string m in new[] { "Casa", "Cubo", "Plano", "Medio" })
			File.WriteAllText (Path.Combine (h.DataDir, m + ".unity3d"), "UnityFS\n" + Casa);
		return h;
	}

	/// <summary>
	/// Picks the model through the Aumendato preference, then loads the viewer and gives it three
	/// frames to place the model.
	/// </summary>
	static string Ver (Harness h, string modelo, string escena)
	{
		PlayerPrefs.SetString ("Aumendato", modelo);
		return h.Run ("load " + escena, "frames 3");
	}

	[Fact]
	public void ViewersPlaceTheChosenModelWithItsStoredPlacement ()
	{
		foreach (string escena in new[] { "Visor", "Orbita" })
			using (Harness h = Modelos ()) {
				Ver (h, "Casa.unity3d", escena);
				Transform casa = GameObject.Find ("Casa.unity3d").transform;
				Assert.Equal (new Vector3 (1, 2, 3), casa.localPosition);
				Assert.Equal (90f, casa.localEulerAngles.y, 3);
				// The stored scale 2 becomes 20: the viewers multiply it by 10, as Cubo's default
				// scale of 10 with no row shows.
				Assert.Equal (new Vector3 (20, 20, 20), casa.localScale);
				// EsceneManager's Control360view swaps each Open360view's objects.
				Assert.Equal (escena == "Visor", casa.Find ("Interior").gameObject.activeSelf);
				Assert.Equal (escena != "Visor", casa.Find ("Exterior").gameObject.activeSelf);
				// Without a stored row the model sits at the origin with no rotation.
				Ver (h, "Cubo.unity3d", escena);
				Transform cubo = GameObject.Find ("Cubo.unity3d").transform;
				Assert.Equal (Vector3.zero, cubo.localPosition);
				Assert.Equal (Quaternion.identity, cubo.localRotation);
				Assert.Equal (new Vector3 (10, 10, 10), cubo.localScale);
				// A model name with no bundle file is reported in the log.
				Assert.Contains ("!!!!ERROR-----No existe archivo en DespliegaAumentado", Ver (h, "Nada.unity3d", escena));
				// the stored placement has decimal points, whatever the device's locale
				CultureInfo.CurrentCulture = new CultureInfo ("es-ES");
				try {
					Ver (h, "Medio.unity3d", escena);
				} finally {
					CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
				}
				Transform medio = GameObject.Find ("Medio.unity3d").transform;
				Assert.Equal (new Vector3 (0.5f, 1, 0), medio.localPosition);
				Assert.Equal (22.5f, medio.localEulerAngles.y, 3);
				Assert.Equal (new Vector3 (15, 15, 15), medio.localScale);
			}
	}

	// Two fingers moving apart (positive) or together by that many pixels each, over two frames.
	static void Pellizco (Harness h, float d)
	{
		// Fingers at x 300 and 500 move to 300 − d and 500 + d. With d = 50 the gap grows from 200
		// to 300 pixels.
		h.Run ("touch 0 Began 300 640 1 Began 500 640", "touch 0 Moved " + (300 - d) + " 640 1 Moved " + (500 + d) + " 640");
	}

	[Fact]
	public void OrbitMouseCSetsTheViewForItsVersionOrbitsAndZooms ()
	{
		using (Harness h = Modelos ()) {
			// Plano's row is for app version 1, so Base keeps scale 1 and the near clip stays at
			// 0.3.
			Ver (h, "Plano.unity3d", "Orbita");
			Camera camara = GameObject.Find ("Camara").GetComponent<Camera> ();
			Assert.Equal (Vector3.one, GameObject.Find ("Base").transform.localScale);
			Assert.Equal (0.3f, camara.nearClipPlane);
			// One scroll step brings the distance from 30 down to 25.
			h.Run ("scroll 1");
			Assert.Equal (25f, GameObject.Find ("Camara").GetComponent<OrbitMouseC> ().distance);
			Ver (h, "Casa.unity3d", "Orbita");
			camara = GameObject.Find ("Camara").GetComponent<Camera> ();
			// Casa's app version 3 layout: Base scaled to 5.5, with clip planes of 10 to 7000.
			Assert.Equal (new Vector3 (5.5f, 5.5f, 5.5f), GameObject.Find ("Base").transform.localScale);
			Assert.Equal ((10f, 7000f), (camara.nearClipPlane, camara.farClipPlane));
			// A 20-pixel drag to the right turns the yaw to 4°, with the camera 2000 units from
			// the origin.
			h.Run ("touch 0 Began 400 600", "touch 0 Moved 420 600");
			Assert.Equal (4f, camara.transform.eulerAngles.y, 3);
			Assert.Equal (2000f, camara.transform.position.magnitude, 1);
			// A 200-pixel drag upward brings the pitch down to the yMinLimit of −20°, which reads
			// as 340.
			h.Run ("touch 0 Moved 420 400");
			Assert.Equal (340f, camara.transform.eulerAngles.x, 3);
			// Pinching out by 50 pixels a finger narrows the view from 60° to 56° and leaves the
			// orbit angles as they were.
			Pellizco (h, 50);
			Assert.Equal (56f, camara.fieldOfView);
			Assert.Equal (340f, camara.transform.eulerAngles.x, 3);
			Assert.Equal (4f, camara.transform.eulerAngles.y, 3);
			// Near the ends: from 14° a small pinch out gives 12°, and from 98° a pinch in gives
			// 100°.
			h.Run ("set Camara Camera fieldOfView 14");
			Pellizco (h, 10);
			Assert.Equal (12f, camara.fieldOfView);
			h.Run ("set Camara Camera fieldOfView 98");
			Pellizco (h, -10);
			Assert.Equal (100f, camara.fieldOfView);
		}
	}

	// ---- 360 view ----

	static string Abre360 (string tipo, string escena)
	{
		// A button at the screen's centre with the given mode and scene, plus a Fuera object to
		// hide and an inactive Dentro to show.
		return "{\"name\": \"Boton360\", \"position\": [0, 0, 10], \"components\": [{\"type\": \"BoxCollider\"}, {\"type\": \"Open360view\", \"tipoAccion\": \"" + tipo
			+ "\", \"escena\": \"" + escena + "\", \"objDesabilita\": \"@Fuera\", \"objHabilita\": \"@Dentro\"}]}, {\"name\": \"Fuera\"}, {\"name\": \"Dentro\", \"active\": false}";
	}

	[Fact]
	public void Open360ViewStoresTheChoiceAndLoadsLoadingOrSwapsInsideTheView ()
	{
		// The main scene, named Test, has a BOTONAZO button for "VR". Auto and 360view run
		// AUTOMATICO for "V360" as soon as they load.
		using (Harness h = new Harness ("[" + Base + ", " + Abre360 ("BOTONAZO", "VR") + "]", ("Auto", "[" + Base + ", " + Abre360 ("AUTOMATICO", "V360") + "]"),
				("360view", "[" + Abre360 ("AUTOMATICO", "V360") + "]"), ("Loading", "[]"))) {
			h.Run ("frames 2");
			Assert.Equal ("Test", Application.loadedLevelName);
			h.Run (Tap);
			Assert.Equal ("Loading", Application.loadedLevelName);
			// The tap stores the model from ActionsControler, the image id, the next scene and the
			// orientation, then goes through Loading.
			Assert.Equal ("Aumendato = Casa.unity3d\nIDImagen = 0\nNextScene = VRView\nOrientacion = 1", h.Run ("prefs").Trim ());
			// AUTOMATICO acts as soon as its scene loads, with no tap.
			h.Run ("load Auto", "frames 1");
			Assert.Equal ("Loading", Application.loadedLevelName);
			Assert.Contains ("NextScene = 360view", h.Run ("prefs"));
			h.Run ("load 360view", "frames 1");
			Assert.Equal ("360view", Application.loadedLevelName);
			// Inside 360view the swap happens instead of a load. GameObject.Find skips inactive
			// objects, so the hidden Fuera reads as null.
			Assert.Null (GameObject.Find ("Fuera"));
			Assert.NotNull (GameObject.Find ("Dentro"));
		}
	}

	[Fact]
	public void Camera360ControlHangsTheCameraUnderGyroParentsTiltsAndTakesTheYawFromItsScrollbar ()
	{
		using (Harness h = new Harness ("[]", ("360view", """[{"name": "Escena", "children": [{"name": "Camara", "components": [{"type": "Camera"}, {"type": "Camera360Control"}]}]}]"""))) {
			// The gyro reading is set before the scene loads, so Camera360Control sees it when it
			// starts.
			h.Run ("gyro 0 30 0", "load 360view", "frames 1");
			Transform camara = GameObject.Find ("Escena/GyroCamGrandParent/GyroCamParent/Camara").transform;
			Assert.Equal (Quaternion.Euler (90, 180, 0), camara.parent.rotation);
			Assert.Contains ("vscrollbar 180 ", h.Run ("screen"));
			// A tilt held for one second raises the camera's pitch by 10°.
			h.Run ("tilt 0 -1 0", "wait 1", "tilt 0 0 0");
			Assert.Equal (10f, camara.localEulerAngles.x, 2);
			// Pressing the vertical scrollbar at that point sets the parent's yaw to 90°.
			h.Run ("down 735 185", "up 735 185");
			Assert.Equal (90f, camara.parent.eulerAngles.y, 2);
		}
	}
}
