// The AR viewer through the Player: cloud recognition of a page, download and display of its
// bundles and videos, tracking loss, pinned content, the trackers and the magazine cover.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Vuforia;
using Xunit;

/// <summary>
/// Each test builds a fresh Harness from a scene written as JSON and drives it with Player commands
/// (frames, wait, track, tap, call, reco). It then checks the live objects, the files under DataDir
/// and the recorded versions.
/// </summary>
public class ArTests
{
	const string Escena = """
		[{"name": "ARCamera", "tag": "MainCamera", "components": [{"type": "Camera"}], "children": [{"name": "Camera", "components": [{"type": "Camera"}]}]},
		 {"name": "CloudRecognition", "components": [{"type": "CloudRecoBehaviour"}, {"type": "SimpleCloudRecoEventHandler", "ImageTargetTemplate": "@CloudRecoTarget"}]},
		 {"name": "CloudRecoTarget", "components": [{"type": "ImageTargetBehaviour"}, {"type": "CloudRecoTrackableEventHandler"}]},
		 {"name": "DBController", "components": [{"type": "ControlDBV2", "dbName": "RAenIDB.sqlite", "cManager": "@ContetsManager"}]},
		 {"name": "ContetsManager", "components": [{"type": "ContetsManager", "newUI": "@NewUI"}, {"type": "ActionsControler"}]},
		 {"name": "NewUI", "components": [{"type": "UIControl", "loading": "@NewUI/Loading", "logoBase": "@NewUI/Logo"}], "children": [
			{"name": "Loading", "active": false, "children": [{"name": "Base", "children": [{"name": "Porcentaje", "components": [{"type": "Text"}]}]}, {"name": "Completo", "components": [{"type": "Image"}]}]},
			{"name": "Escaneando"}, {"name": "Logo", "components": [{"type": "Image"}]}]}]
		""";

	public ArTests ()
	{
		// "wait " + 1.5 * n is built with the current culture. The invariant culture keeps the
		// decimal point there, and in the JSON numbers, on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
	}

	/// <summary>
	/// A bundle here is the text "UnityFS" on its own line followed by the prefab's JSON. relleno
	/// only appends spaces to make the file bigger. The first test pads by 150000, so one frame
	/// into the download the bar still shows a percentage below 100.
	/// </summary>
	static string Bundle (string prefab, int relleno = 0) { return "UnityFS\n" + prefab + new string (' ', relleno); }

	// An .mp4 of that many bytes: the player reads its length at 32000 bytes a second.
	static byte[] Mp4 (int bytes)
	{
		byte[] b = new byte[bytes];
		// Only the leading bytes are written and the rest stay zero, so the array length alone
		// sets the clip length: 96000 bytes gives 3 s and 320000 gives 10 s.
		Encoding.ASCII.GetBytes ("\0\0\0\u0018ftypmp42").CopyTo (b, 0);
		return b;
	}

	static string Item (string tipo, string nombre, int version = 1)
	{
		// The tests read Pos "0;1;2", Rot "0;90;0" and Sca "2;2;2" back as localPosition, the Y
		// rotation and localScale. The file name goes in the "Android" entry of archivos, and the
		// shown content is later found under that name.
		return "{\"Tipo\": \"" + tipo + "\", \"Pos\": \"0;1;2\", \"Rot\": \"0;90;0\", \"Sca\": \"2;2;2\", \"version\": \"" + version
			+ "\", \"urlbase\": \"http://cdn.example/\", \"archivos\": [{\"iPhone\": \"x\"}, {\"Android\": \"" + nombre + "\"}]}";
	}

	// The Player's `reco NAME METADATA_FILE`: the page's metadata lists these items.
	static string Reco (Harness h, string pagina, params string[] items)
	{
		// The metadata file is named after the page and kept under h.Root. Every page gets the
		// same Cuenta and Publicacion.
		string file = Path.Combine (h.Root, pagina + ".json");
		File.WriteAllText (file, "{\"Cuenta\": \"Revista\", \"Publicacion\": \"Num1\", \"Eventos\": [" + string.Join (", ", items) + "]}");
		// The Player's output is returned so a test can look for "recognised" or "not recognised".
		return h.Run ("reco " + pagina + " " + file);
	}

	static Harness Escenario (string escena = Escena)
	{
		// Not the first run: the database is in place before UIControl reads the favourites.
		Harness h = new Harness (escena).WithServer ();
		File.Copy (Path.Combine (Application.streamingAssetsPath, "RAenIDB.sqlite"), Path.Combine (h.DataDir, "RAenIDB.sqlite"));
		// Two frames let the scene's components start up before the first test command.
		h.Run ("frames 2");
		return h;
	}

	/// <summary>
	/// Each helper looks the object up again on every use, so it always reads the current scene.
	/// </summary>
	static ContetsManager Cm { get { return GameObject.Find ("ContetsManager").GetComponent<ContetsManager> (); } }
	/// <summary>
	/// The tests expect the recorded version of an overlay, or -1 when none is recorded.
	/// </summary>
	static int Version (string nombre) { return GameObject.Find ("DBController").GetComponent<ControlDBV2> ().ExisteOverlay (nombre); }
	/// <summary>
	/// Transform.Find also reaches inactive children such as Loading, which GameObject.Find would
	/// not return.
	/// </summary>
	static GameObject Ui (string hijo) { return GameObject.Find ("NewUI").transform.Find (hijo).gameObject; }
	/// <summary>
	/// True while the cloud finder has a request in flight. The tests use it to tell whether the
	/// app is scanning.
	/// </summary>
	static bool Pidiendo { get { return TrackerManager.Instance.GetTracker<ObjectTracker> ().TargetFinder.IsRequesting (); } }

	/// <summary>
	/// The mesh is visible, while Secreto is tagged NoVisible and starts disabled. Later tests
	/// check that MuestraObjs(true) leaves Secreto hidden, and rename it to Nuevo to tell a new
	/// bundle version from the old one.
	/// </summary>
	const string Casa = """{"name": "Casa", "components": [{"type": "MeshRenderer"}], "children": [{"name": "Secreto", "tag": "NoVisible", "components": [{"type": "MeshRenderer", "enabled": false}]}]}""";

	[Fact]
	public void RecognisedAssetIsDownloadedRecordedAndShownWithTheLoadingBar ()
	{
		using (Harness h = Escenario ()) {
			h.ServerFile ("files/Casa.unity3d", Bundle (Casa, 150000));
			Assert.Contains ("recognised Pagina1 (", Reco (h, "Pagina1", Item ("Asset", "Casa.unity3d")));
			h.Run ("frames 1");
			// After one frame the download is still running. The pattern accepts 10.0% to 99.9%: a
			// first digit 1-9, a second digit, then one decimal.
			Assert.True (Ui ("Loading").activeSelf);
			Assert.Matches (@"^[1-9]\d\.\d%$", Ui ("Loading/Base/Porcentaje").GetComponent<UnityEngine.UI.Text> ().text);
			h.Run ("frames 6");
			// The asset is placed as a child of the recognised page's object, named after its
			// file.
			Transform casa = GameObject.Find ("Pagina1").transform.Find ("Casa.unity3d");
			Assert.Equal (new Vector3 (0, 1, 2), casa.localPosition);
			Assert.Equal (new Vector3 (2, 2, 2), casa.localScale);
			Assert.Equal (90f, casa.localEulerAngles.y, 3);
			Assert.False (Ui ("Loading").activeSelf);
			Assert.True (File.Exists (Path.Combine (h.DataDir, "Casa.unity3d")));
			Assert.Equal (1, Version ("Casa.unity3d"));
			// Once a page's content is shown, a further recognition is refused with recognition
			// switched off.
			Assert.Contains ("not recognised: cloud recognition is off", Reco (h, "Pagina2", Item ("Asset", "Casa.unity3d")));
		}
	}

	[Fact]
	public void SamePageAgainIsShownFromDiskAndAHigherVersionDownloadsAgain ()
	{
		using (Harness h = Escenario ()) {
			h.ServerFile ("files/Casa.unity3d", Bundle (Casa));
			Reco (h, "Pagina1", Item ("Asset", "Casa.unity3d"));
			h.Run ("frames 4");
			// With the server copy gone, the second showing can only come from the file kept in
			// DataDir.
			File.Delete (Path.Combine (h.ServerDir, "files/Casa.unity3d"));
			// Losing the page first lets a new recognition go through, since a loss starts
			// scanning again.
			h.Run ("track Pagina1 lost");
			Reco (h, "Pagina1", Item ("Asset", "Casa.unity3d"));
			h.Run ("frames 4");
			Assert.NotNull (Cm.imageTg.Find ("Casa.unity3d"));
			h.ServerFile ("files/Casa.unity3d", Bundle (Casa.Replace ("Secreto", "Nuevo")));
			h.Run ("track Pagina1 lost");
			// Only the version number changes in the metadata. Raising it to 2 forces a fresh
			// download, which the Nuevo child then proves.
			Reco (h, "Pagina1", Item ("Asset", "Casa.unity3d", 2));
			h.Run ("frames 4");
			Assert.Equal (2, Version ("Casa.unity3d"));
			Assert.NotNull (Cm.imageTg.Find ("Casa.unity3d/Nuevo"));
		}
	}

	[Fact]
	public void VideosThenAssetDownloadInChainAndTheLastVideoEndShowsTheAsset ()
	{
		// Runs once with one clip and once with two, so the download chain is checked for both
		// lengths.
		foreach (string[] videos in new[] { new[] { "Clip.mp4" }, new[] { "Anuncio.mp4", "Promo.mp4" } })
			using (Harness h = Escenario ()) {
				// 32000 bytes each, so every clip lasts one second.
				foreach (string v in videos) h.ServerFile ("files/" + v, Mp4 (32000));
				h.ServerFile ("files/Casa.unity3d", Bundle (Casa));
				Reco (h, "Pagina1", videos.Select (v => Item ("Video", v)).Append (Item ("Asset", "Casa.unity3d")).ToArray ());
				h.Run ("frames 12");
				Transform video = GameObject.Find ("Pagina1").transform.Find ("Video");
				// Even with two clips the page holds a single object named Video.
				Assert.Equal (VideoPlayerHelper.MediaState.PLAYING, video.GetComponent<VideoPlaybackBehaviour> ().VideoPlayer.GetStatus ());
				Assert.True (Cm.playingVideo);
				// The asset is already downloaded and recorded here, but it is not placed until
				// the videos end.
				Assert.Equal (1, Version ("Casa.unity3d"));
				Assert.Null (GameObject.Find ("Pagina1/Casa.unity3d"));
				// 1.5 s per clip is longer than the one second each clip lasts, so the last clip
				// has ended by then.
				h.Run ("wait " + 1.5 * videos.Length);
				Transform casa = GameObject.Find ("Pagina1").transform.Find ("Casa.unity3d");
				Assert.Equal ((new Vector3 (0, 1, 2), new Vector3 (2, 2, 2)), (casa.localPosition, casa.localScale));
				Assert.False (GameObject.Find ("Pagina1").transform.Find ("Video").GetComponent<Renderer> ().enabled);
			}
	}

	[Fact]
	public void ANonBundleAndAVideoThatNeverGetsReadyAreRemovedToDownloadAgain ()
	{
		using (Harness h = Escenario ()) {
			// The server answers both names with an HTML page, so one is not a bundle and the
			// other is not a playable video.
			h.ServerFile ("files/Roto.unity3d", "<html>Not Found</html>");
			h.ServerFile ("files/Malo.mp4", "<html>Not Found</html>");
			Reco (h, "Pagina1", Item ("Asset", "Roto.unity3d"));
			h.Run ("frames 4");
			Assert.False (File.Exists (Path.Combine (h.DataDir, "Roto.unity3d")));
			// Nothing is recorded for the broken bundle either, so a later recognition will ask
			// for it again.
			Assert.Equal (-1, Version ("Roto.unity3d"));
			h.Run ("track Pagina1 lost");
			Reco (h, "Pagina2", Item ("Video", "Malo.mp4"), Item ("Asset", "Falta.unity3d"));
			h.Run ("wait 4");
			// The server has no Falta.unity3d (404): nothing is kept, so the next recognition asks again.
			Assert.False (File.Exists (Path.Combine (h.DataDir, "Falta.unity3d")));
			Assert.Equal (-1, Version ("Falta.unity3d"));
			// Four seconds in, the clip file is still kept while the app waits for it to get
			// ready.
			Assert.True (File.Exists (Path.Combine (h.DataDir, "Malo.mp4")));
			// At 5.5 s in total the five-second limit has passed. The clip's file and record are
			// removed, and the app falls back to the lost state.
			string log = h.Run ("wait 1.5");
			Assert.Contains ("el video no estuvo listo en 5 s", log);
			Assert.False (File.Exists (Path.Combine (h.DataDir, "Malo.mp4")));
			Assert.Equal (-1, Version ("Malo.mp4"));
			Assert.True (Cm.trackLost);
		}
	}

	static Renderer Rend (string path) { return Cm.imageTg.Find (path).GetComponent<Renderer> (); }

	[Fact]
	public void LostHidesPausesAndScansFoundShowsAndResumesAndAjustesFollows ()
	{
		using (Harness h = Escenario ()) {
			// Ajustes with extTrack turns extended tracking on when the asset shows, off on loss
			// and on again when the page is found.
			h.ServerFile ("files/Auto.unity3d", Bundle ("""{"name": "Auto", "components": [{"type": "MeshRenderer"}, {"type": "Ajustes", "extTrack": true}]}"""));
			// A 3 s clip is long enough to keep playing through the pause and resume checks below.
			h.ServerFile ("files/Clip.mp4", Mp4 (96000));
			Reco (h, "Pagina1", Item ("Asset", "Auto.unity3d"));
			Assert.Contains ("Pagina1 extended tracking on", h.Run ("frames 4"));
			string log = h.Run ("track Pagina1 lost", "frames 1");
			Assert.Contains ("Pagina1 extended tracking off", log);
			Assert.False (Rend ("Auto.unity3d").enabled);
			// A loss hides the asset, raises trackLost, shows Escaneando and starts a cloud
			// request, all in the same step.
			Assert.True (Cm.trackLost && Ui ("Escaneando").activeSelf && Pidiendo);
			log = h.Run ("track Pagina1 found", "frames 1");
			Assert.Contains ("Pagina1 extended tracking on", log);
			Assert.True (Rend ("Auto.unity3d").enabled);
			Assert.False (Cm.trackLost || Ui ("Escaneando").activeSelf);
			h.Run ("track Pagina1 lost");
			Reco (h, "Pagina2", Item ("Video", "Clip.mp4"));
			h.Run ("frames 12");
			// The same player instance is read before and after the loss, so PAUSED and PLAYING
			// describe one clip.
			VideoPlayerHelper player = Cm.imageTg.Find ("Video").GetComponent<VideoPlaybackBehaviour> ().VideoPlayer;
			Assert.Equal (VideoPlayerHelper.MediaState.PLAYING, player.GetStatus ());
			h.Run ("track Pagina2 lost");
			Assert.Equal (VideoPlayerHelper.MediaState.PAUSED, player.GetStatus ());
			Assert.False (Rend ("Video").enabled);
			h.Run ("track Pagina2 found");
			Assert.Equal (VideoPlayerHelper.MediaState.PLAYING, player.GetStatus ());
			Assert.True (Rend ("Video").enabled);
		}
	}

	[Fact]
	public void PinnedContentGoesUnderTheCameraAndClosingItScansAgain ()
	{
		using (Harness h = Escenario ()) {
			// AssetStatic gets its close button through btCerrar, and AssetStaticClose points back
			// to the piece, so a tap on Cerrar closes it.
			h.ServerFile ("files/Pieza.unity3d", Bundle ("""
				{"name": "Pieza", "components": [{"type": "MeshRenderer"}, {"type": "AssetStatic", "btCerrar": "@Pieza/Cerrar", "posinCamera": [0, 0, 5], "scainCamera": [1, 1, 1], "scainImage": [1, 1, 1]}],
				 "children": [{"name": "Cerrar", "components": [{"type": "BoxCollider"}, {"type": "AssetStaticClose", "assetStatic": "@Pieza"}]}]}
				"""));
			// The button's DestruirObjeto is static, so Cartel goes under the camera as soon as it
			// is shown, without any loss.
			h.ServerFile ("files/Cartel.unity3d", Bundle ("""
				{"name": "Cartel", "children": [{"name": "Boton", "components": [{"type": "BoxCollider"},
				 {"type": "DestruirObjeto", "obj": ["@Cartel"], "isStatic": true, "eventoBoton": true, "posinCamera": [0, 0, 5], "scaleinCamera": [1, 1, 1]}]}]}
				"""));
			Reco (h, "Pagina1", Item ("Asset", "Pieza.unity3d"));
			h.Run ("frames 4");
			h.Run ("track Pagina1 lost");
			// On loss the piece is moved under ARCamera to posinCamera instead of being hidden,
			// and no scanning starts.
			Transform pieza = GameObject.Find ("ARCamera/Pieza.unity3d").transform;
			Assert.Equal (new Vector3 (0, 0, 5), pieza.localPosition);
			Assert.True (pieza.Find ("Cerrar").gameObject.activeSelf);
			Assert.False (Pidiendo || Cm.trackLost);
			// Screen point 400 640 is the centre, straight ahead, where content at (0, 0, 5) under
			// the camera lies. The cover test's offsets use the same centre.
			h.Run ("tap 400 640");
			Assert.Null (GameObject.Find ("ARCamera/Pieza.unity3d"));
			// Closing removes the content and goes back to scanning: a request in flight,
			// trackLost set and Escaneando shown.
			Assert.True (Pidiendo && Cm.trackLost && Ui ("Escaneando").activeSelf);
			Reco (h, "Pagina2", Item ("Asset", "Cartel.unity3d"));
			h.Run ("frames 4");
			Assert.Equal (new Vector3 (0, 0, 5), GameObject.Find ("ARCamera/Cartel.unity3d").transform.localPosition);
			Assert.False (Pidiendo);
			h.Run ("tap 400 640");
			Assert.Null (GameObject.Find ("ARCamera/Cartel.unity3d"));
			Assert.True (Pidiendo && Cm.trackLost);
		}
		// A CloudRecoTarget without its handler: the content stays pinned under the camera and closes.
		string sinHandler = Escena.Replace (", {\"type\": \"CloudRecoTrackableEventHandler\"}", "").TrimEnd ().TrimEnd (']') + """
			, {"name": "Pieza", "components": [{"type": "MeshRenderer"}, {"type": "AssetStatic", "btCerrar": "@Pieza/Cerrar", "posinCamera": [0, 0, 5], "scainCamera": [1, 1, 1]}],
			 "children": [{"name": "Cerrar", "active": false, "components": [{"type": "BoxCollider"}, {"type": "AssetStaticClose", "assetStatic": "@Pieza"}]}]}]
			""";
		using (Harness h = Escenario (sinHandler)) {
			// Pieza is declared at the top level but is found under ARCamera at posinCamera, with
			// Cerrar turned on.
			Assert.Equal (new Vector3 (0, 0, 5), GameObject.Find ("ARCamera/Pieza").transform.localPosition);
			Assert.True (GameObject.Find ("ARCamera/Pieza/Cerrar").activeSelf);
			h.Run ("tap 400 640");
			Assert.Null (GameObject.Find ("ARCamera/Pieza"));
		}
	}

	[Fact]
	public void EscalarRestartTrackCameraLoadTodoAndMuestraObjs ()
	{
		using (Harness h = Escenario ()) {
			h.Run ("call CloudRecoTarget ImageTargetBehaviour Escalar");
			// Escalar sets the target's scale to 10 and the camera's clip planes to 200 and 15000.
			Assert.Equal (new Vector3 (10, 10, 10), GameObject.Find ("CloudRecoTarget").transform.localScale);
			Camera cam = GameObject.Find ("ARCamera/Camera").GetComponent<Camera> ();
			Assert.Equal ((200f, 15000f), (cam.nearClipPlane, cam.farClipPlane));
			string log = h.Run ("call ContetsManager ContetsManager RestartTrack");
			Assert.Contains ("ObjectTracker stopped", log);
			Assert.Contains ("MarkerTracker started", log);
			// The exact status line printed on exit is checked as it stands.
			Assert.Contains ("Estado al salir :13", log);
			Assert.True (Ui ("Escaneando").activeSelf);
			// Flash turns the torch on with the back camera. After CambiarCamara switches to the
			// front camera, Flash reports that there is no torch.
			Assert.Contains ("torch on", h.Run ("call NewUI UIControl Flash"));
			log = h.Run ("call NewUI UIControl CambiarCamara", "call NewUI UIControl Flash");
			Assert.Contains ("initialised, front camera", log);
			Assert.Contains ("no torch: front camera", log);

			// A 10 s clip still plays after the frames below, so LoadTodo is checked while a video
			// is running.
			h.ServerFile ("files/Clip.mp4", Mp4 (320000));
			h.ServerFile ("files/Casa.unity3d", Bundle (Casa));
			Reco (h, "Pagina1", Item ("Video", "Clip.mp4"), Item ("Asset", "Casa.unity3d"));
			// LoadTodo runs after the video has started. It brings in the asset and leaves the
			// video playing.
			h.Run ("frames 12", "call ContetsManager ContetsManager LoadTodo", "frames 10");
			Assert.NotNull (Cm.imageTg.Find ("Casa.unity3d"));
			Assert.Equal (VideoPlayerHelper.MediaState.PLAYING, Cm.imageTg.Find ("Video").GetComponent<VideoPlaybackBehaviour> ().VideoPlayer.GetStatus ());
			h.Run ("call ContetsManager ContetsManager MuestraObjs false");
			Assert.False (Rend ("Casa.unity3d").enabled);
			h.Run ("call ContetsManager ContetsManager MuestraObjs true");
			Assert.True (Rend ("Casa.unity3d").enabled);
			// Objects tagged NoVisible stay hidden even when MuestraObjs shows everything.
			Assert.False (Rend ("Casa.unity3d/Secreto").enabled);
			// Stopped trackers (as CambiarCamara leaves them before its restart) are restarted too.
			TrackerManager.Instance.GetTracker<ObjectTracker> ().Stop ();
			TrackerManager.Instance.GetTracker<MarkerTracker> ().Stop ();
			Assert.Contains ("Estado al salir :13", h.Run ("call ContetsManager ContetsManager RestartTrack"));
			// After a restart from stopped trackers, a lost and found cycle still reports the page
			// as tracked.
			Assert.Contains ("Pagina1 TRACKED", h.Run ("track Pagina1 lost", "track Pagina1 found"));
		}
	}

	static string Boton (string nombre, int x, int y, string accion, string tag = "Visible", string url = "")
	{
		// The BoxCollider is what a tap's ray hits. BotonControl carries the action and, in
		// aditionalSTR, the link. Positions are in the cover's local units, and the tag defaults
		// to Visible.
		return "{\"name\": \"" + nombre + "\", \"tag\": \"" + tag + "\", \"position\": [" + x + ", " + y + ", 0], \"components\": [{\"type\": \"MeshRenderer\"}, {\"type\": \"BoxCollider\"},"
			+ " {\"type\": \"BotonControl\", \"action\": \"" + accion + "\", \"visible\": true, \"aditionalSTR\": \"" + url + "\"}, {\"type\": \"GlobalFunctions\"}]}";
	}

	// The cover 10 units in front of the camera; its buttons 2 units (222 pixels) off its centre.
	[Fact]
	public void MagazineCoverShowsItsCarsAndLinksWhileFound ()
	{
		// This scene has no cloud recognition and no UI. ImageTarg sits 10 units ahead, and its
		// handler drives Triger, whose TrigerInicio logs "Disparo inicio" when the cover is found.
		string escena = """
			[{"name": "ARCamera", "tag": "MainCamera", "components": [{"type": "Camera"}]},
			 {"name": "DBController", "components": [{"type": "ControlDBV2", "dbName": "RAenIDB.sqlite"}]},
			 {"name": "ContetsManager", "components": [{"type": "ContetsManager"}]},
			 {"name": "Triger", "components": [{"type": "GlobalFunctions"}, {"type": "MovieControl"}, {"type": "TrigerInicio"}],
			  "children": [{"name": "VideoPortadaFeb", "components": [{"type": "MovieControl"}, {"type": "VideoPlaybackBehaviour"}]}]},
			 {"name": "ImageTarg", "position": [0, 0, 10], "components": [{"type": "ImageTargetBehaviour"}, {"type": "CyranexTrackableEventHandler", "triger": "@Triger"}],
			  "children": [{"name": "PortadaFeb", "children": [
				{"name": "Portada", "tag": "Visible", "components": [{"type": "MeshRenderer"}]},
				{"name": "Sauber", "components": [{"type": "MeshRenderer"}]}, {"name": "mclaren", "components": [{"type": "MeshRenderer"}]},
			""" + string.Join (", ", Boton ("BotonSauber", -2, 0, "MuestraSauber"), Boton ("BotonMCLaren", 2, 0, "MuestraMcLaren"),
				Boton ("BotonRegresar", 0, -2, "RegresaPortada", "Untagged"), Boton ("BotonWeb", 0, 2, "GoURL", "Visible", "http://revista.example")) + "]}]}]";
		// The order of the names matches the order of the expected bool arrays below.
		string[] partes = { "Portada", "Sauber", "mclaren", "BotonSauber", "BotonMCLaren", "BotonRegresar", "BotonWeb" };
		using (Harness h = Escenario (escena)) {
			bool[] Visibles () { return partes.Select (n => GameObject.Find ("ImageTarg/PortadaFeb/" + n).GetComponent<Renderer> ().enabled).ToArray (); }
			Assert.DoesNotContain (true, Visibles ());
			Assert.Contains ("Disparo inicio", h.Run ("track ImageTarg found"));
			// Found shows exactly the parts tagged Visible. Sauber, mclaren and the Untagged
			// BotonRegresar stay hidden.
			Assert.Equal (new[] { true, false, false, true, true, false, true }, Visibles ());
			Assert.False (Cm.trackLost);
			// 400 - 222 = 178 hits BotonSauber at x -2. Sauber appears, both car buttons hide and
			// BotonRegresar shows.
			h.Run ("tap 178 640");
			Assert.Equal (new[] { true, true, false, false, false, true, true }, Visibles ());
			// Screen y grows downward, so 640 + 222 = 862 hits BotonRegresar at y -2. After going
			// back to the cover, 622 hits BotonMCLaren at x 2.
			h.Run ("tap 400 862", "tap 622 640");
			Assert.Equal (new[] { true, false, true, false, false, true, true }, Visibles ());
			// 640 - 222 = 418 hits BotonWeb at y 2, which opens its link.
			Assert.Contains ("[Application.OpenURL] http://revista.example", h.Run ("tap 400 418"));
			h.Run ("track ImageTarg lost");
			Assert.DoesNotContain (true, Visibles ());
			Assert.True (Cm.trackLost);
		}
	}
}
