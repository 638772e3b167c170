// The screens through the Player: NewGUI and GuiControl (immediate GUI), UIControl and its
// favourite buttons (uGUI), the model viewer's GUI, the rotation sliders, JarTest and Test.
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the app's screens through the Player harness. Scenes are written as JSON with ' for ",
/// and Favoritos fills them with a favourites database. Results are checked through the harness
/// log, its screen dump of immediate-GUI drawing, files left in the data and server directories,
/// PlayerPrefs and the loaded level. Reco writes a page's metadata and returns the command that
/// makes cloud recognition find it, which puts the GUI into viewing that page's content. Taps use
/// the same top-left pixel coordinates the dump reports on an 800x1280 screen, and "load Test"
/// resets the scene between steps of one test.
/// </summary>
public class ScreenTests
{
	/// <summary>
	/// The scenes' database component opens this file, which Favoritos writes into the data
	/// directory.
	/// </summary>
	const string Db = "{'name': 'DBController', 'components': [{'type': 'ControlDBV2', 'dbName': 'RAenIDB.sqlite'}]}";
	const string Redes = "{'name': 'Redes', 'components': [{'type': 'Social'}]}";
	// Cloud recognition: ContetsManager shows a found page's content on a copy of CloudRecoTarget.
	const string Nube = "{'name': 'CloudRecognition', 'components': [{'type': 'CloudRecoBehaviour'}, {'type': 'SimpleCloudRecoEventHandler', 'ImageTargetTemplate': '@CloudRecoTarget'}]}, "
		+ "{'name': 'CloudRecoTarget', 'components': [{'type': 'ImageTargetBehaviour'}, {'type': 'CloudRecoTrackableEventHandler'}]}, "
		+ "{'name': 'ContetsManager', 'components': [{'type': 'ContetsManager'}, {'type': 'ActionsControler'}]}";

	/// <summary>Scenes are written with ' for ".</summary>
	static string J (string json) { return json.Replace ('\'', '"'); }

	/// <summary>The Player's `reco` line: cloud recognition finds the page, whose metadata lists that file at version 1.</summary>
	static string Reco (Harness h, string pagina, string nombre)
	{
		// A name ending in .mp4 is listed as a Video event and anything else as an Asset. The file
		// name sits under the Android key of archivos' second entry.
		string file = Path.Combine (h.Root, pagina + ".json"), tipo = nombre.EndsWith (".mp4") ? "Video" : "Asset";
		File.WriteAllText (file, J ("{'Cuenta': 'R', 'Publicacion': 'N', 'Eventos': [{'Tipo': '" + tipo + "', 'Pos': '0;0;0', 'Rot': '0;0;0', 'Sca': '1;1;1', 'version': '1', 'urlbase': 'http://cdn.example/', 'archivos': [{}, {'Android': '" + nombre + "'}]}]}"));
		// The returned line goes into Run with the other commands, so recognition happens at that
		// point in the sequence.
		return "reco " + pagina + " " + file;
	}

	/// <summary>Textures named as their fields; the others are missing art, drawn as "(none)".</summary>
	static string Tex (params string[] names) { return string.Join (", ", names.Select (t => "'" + t + "': '" + t + "'")); }

	static string NewGui ()
	{
		string tex = Tex ("flashON", "flashOFF", "favoritos", "menu", "videoIcon", "modeloIcon", "agregaFavoritos", "equis");
		return J ("[" + Db + ", " + Redes + ", " + Nube
			+ ", {'name': 'GUI', 'components': [{'type': 'NewGUI', 'redes': '@Redes', 'condiciones': 'text:Condiciones de uso', " + tex + "}]}]");
	}

	/// <summary>The bundled database with Auto_Rojo.mp4 (a video, favourite, page 1) and Casa.unity3d (a model, page 2, favourite if asked), at version 1, Casa's bundle stored.</summary>
	static void Favoritos (Harness h, bool casaFavorito)
	{
		// Copies the bundled database first so the app opens a file that already has its tables,
		// then adds the rows. With pooling off, the connection is really closed on dispose, before
		// the game opens the file.
		string db = Path.Combine (h.DataDir, "RAenIDB.sqlite");
		File.Copy (Path.Combine (Application.streamingAssetsPath, "RAenIDB.sqlite"), db);
		// Casa's bundle is stored in the data directory, so opening it needs no download.
		File.WriteAllText (Path.Combine (h.DataDir, "Casa.unity3d"), "UnityFS\n{\"name\": \"Casa\"}");
		using (SqliteConnection c = new SqliteConnection ("Data Source=" + db + ";Pooling=False")) {
			c.Open ();
			SqliteCommand cmd = c.CreateCommand ();
			// The Aumentado rows assume the overlays and markers get ids 1 and 2 in insertion
			// order, as they do in tables that start empty. Page 1 then shows the video and page 2
			// the model.
			cmd.CommandText = "INSERT INTO Overlays (Overlay, ID_Tipo_Overlay, Version) VALUES ('Auto_Rojo.mp4', 2, 1), ('Casa.unity3d', 1, 1);"
				+ "INSERT INTO Marcadores (Marcador) VALUES ('Pagina1'), ('Pagina2');"
				+ "INSERT INTO Aumentado (ID_Marcador, ID_Overlay, Favorito) VALUES (1, 1, 1), (2, 2, " + (casaFavorito ? 1 : 0) + ");";
			cmd.ExecuteNonQuery ();
		}
	}

	/// <summary>
	/// An absent directory counts as holding no files, so Assert.Empty can check that nothing was
	/// saved.
	/// </summary>
	static string[] Files (string dir, string pattern) { return Directory.Exists (dir) ? Directory.GetFiles (dir, pattern) : new string[0]; }

	/// <summary>
	/// Decodes the PNG into a texture to read its pixel size, and fails the test if it cannot be
	/// decoded.
	/// </summary>
	static (int, int) PngSize (string file)
	{
		Texture2D t = new Texture2D (1, 1);
		Assert.True (t.LoadImage (File.ReadAllBytes (file)));
		return (t.width, t.height);
	}

	// 800x1280: NewGUI's flash (112, 128), favourites (40, 1184) and menu (646.4, 1184) buttons.
	[Fact]
	public void NewGuiScanningFlashAndLoading ()
	{
		using (Harness h = new Harness (NewGui ())) {
			Favoritos (h, false);
			string screen = h.Run ("frames 2", "screen");
			Assert.Contains ("button \"\" (112, 128, 76.8, 153.6)", screen);
			Assert.Contains ("texture flashOFF (112, 128, 76.8, 153.6)", screen);
			Assert.Contains ("button \"\" (40, 1184, 102.4, 102.4)", screen);
			Assert.Contains ("texture menu (646.4, 1184, 89.6, 89.6)", screen);
			// Tap 150 200 lies in the flash button (112..188.8, 128..281.6). The first tap turns
			// the torch on and swaps the icon, and the second swaps it back.
			string torch = h.Run ("tap 150 200", "frames 1", "screen");
			Assert.Contains ("[CameraDevice] torch on", torch);
			Assert.Contains ("texture flashON", torch);
			Assert.Contains ("texture flashOFF", h.Run ("tap 150 200", "frames 1", "screen"));
			// The loading indicator is a 200-pixel square centred on the screen, at (800-200)/2 =
			// 300 and (1280-200)/2 = 540, and shows the given value followed by a percent sign.
			screen = h.Run ("call GUI NewGUI SetLoading 37.5", "frames 1", "screen");
			Assert.Contains ("textfield \"37.5%\" (300, 540, 200, 200)", screen);
			Assert.Contains ("texture (none) (300, 540, 200, 200)", screen);
			// While scanning with nothing open, Escape quits.
			Assert.Contains ("[Application.Quit]", h.Run ("key Escape"));
		}
	}

	[Fact]
	public void NewGuiFavouritesListPlayOpenAndClose ()
	{
		using (Harness h = new Harness (NewGui ())) {
			Favoritos (h, true);
			// Tap 80 1230 lies in the favourites button (40..142.4, 1184..1286.4), and the 1.2 s
			// wait lets the panel finish opening before the dump.
			string screen = h.Run ("frames 2", "tap 80 1230", "wait 1.2", "screen");
			Assert.Contains ("label \"Favoritos\"", screen);
			Assert.Contains ("button \"Auto_Rojo\"", screen);
			Assert.Contains ("button \"Casa\"", screen);
			// Rows are 48 apart, with the video first and the model second, in database order.
			Assert.Contains ("texture videoIcon (40, 112,", screen);
			Assert.Contains ("texture modeloIcon (40, 160,", screen);
			// Tapping the video row plays the file from the data directory in the full-screen
			// player.
			Assert.Contains ("[Handheld.PlayFullScreenMovie] " + h.DataDir + "/Auto_Rojo.mp4", h.Run ("tap 300 130"));
			// its button closes it, a leftward swipe too
			Assert.Contains ("texture flashOFF", h.Run ("tap 590 1230", "wait 1.3", "screen"));
			// A touch moving from x 500 to x 300 is the leftward swipe, and waiting 1.3 s lets the
			// panel close.
			h.Run ("tap 80 1230", "wait 1.2", "touch 0 Began 500 600", "touch 0 Moved 400 600", "touch 0 Ended 300 600", "wait 1.3");
			Assert.Contains ("texture flashOFF", h.Run ("screen"));
			// and Escape closes it, without quitting
			string escape = h.Run ("tap 80 1230", "wait 1.2", "key Escape", "wait 1.3", "screen");
			Assert.DoesNotContain ("[Application.Quit]", escape);
			Assert.Contains ("texture flashOFF", escape);
			// Tapping the model row loads the model viewer and stores the bundle's name in
			// PlayerPrefs under Aumendato.
			h.Run ("tap 80 1230", "wait 1.2", "tap 300 220", "frames 1");
			Assert.Equal ("ModeloView", Application.loadedLevelName);
			Assert.Equal ("Casa.unity3d", PlayerPrefs.GetString ("Aumendato"));
		}
	}

	// The menu's rows (x from 330) are at y 240 tutorial, 360 Top 5, 460 publications, 560 share, 660 contact, 760 rate, 860 info.
	[Fact]
	public void NewGuiMenuRowsAndClosing ()
	{
		using (Harness h = new Harness (NewGui ())) {
			Favoritos (h, false);
			// Opens the menu from a fresh scene: frames for setup, a tap inside the menu button
			// (646.4..736, 1184..1273.6), and time for it to open.
			string[] abre = { "frames 2", "tap 690 1230", "wait 1.2" };
			string screen = h.Run (abre.Concat (new[] { "screen" }).ToArray ());
			Assert.Contains ("button \"Tutorial App\"", screen);
			Assert.Contains ("button \"Top 5\"", screen);
			// Share sits at 600 and rate at 800. The feed post is also recorded in fb-posts.txt in
			// the data directory.
			string output = h.Run ("tap 350 600", "tap 350 800");
			Assert.Contains ("[FB.Feed] link=http://arapp.example/image/app_logo.png", output);
			Assert.Contains ("[Application.OpenURL] market://details?id=com.example.arapp", output);
			Assert.Contains ("link=http://arapp.example/image/app_logo.png", File.ReadAllText (Path.Combine (h.DataDir, "fb-posts.txt")));
			// The contact row and the taps after it open the mail client and the web site.
			output = h.Run ("tap 350 700", "tap 400 580", "tap 400 900", "tap 690 100");
			Assert.Contains ("[Application.OpenURL] mailto:contacto@arapp.example?subject=Comentario", output);
			Assert.Contains ("[Application.OpenURL] http://arapp.example", output);
			// Row 900 is info, which draws the conditions text set in the scene, and its Info
			// button at 690 100 goes back to the menu.
			Assert.Contains ("label \"Condiciones de uso\"", h.Run ("tap 350 900", "frames 1", "screen"));
			Assert.Contains ("button \"Info\"", h.Run ("tap 690 100", "frames 1", "screen"));
			// Escape goes back from the info to the menu, and closes the menu, without quitting
			string escape = h.Run ("tap 350 900", "frames 1", "key Escape", "frames 1", "screen");
			Assert.DoesNotContain ("[Application.Quit]", escape);
			Assert.Contains ("button \"Info\"", escape);
			escape = h.Run ("key Escape", "wait 1.3", "screen");
			Assert.DoesNotContain ("[Application.Quit]", escape);
			Assert.Contains ("texture flashOFF", escape);
			// A tap at 220 1230, outside the menu, closes it.
			h.Run ("tap 690 1230", "wait 1.2");
			Assert.Contains ("texture flashOFF", h.Run ("tap 220 1230", "wait 1.3", "screen"));
			// Each row is tapped from a freshly loaded scene, so the previous level change does
			// not carry over.
			foreach (var fila in new[] { (290, "IntroTuto"), (410, "EscenaTop"), (510, "EscenaPublicaciones") }) {
				h.Run ("load Test");
				h.Run (abre.Concat (new[] { "tap 350 " + fila.Item1, "frames 1" }).ToArray ());
				Assert.Equal (fila.Item2, Application.loadedLevelName);
			}
			h.Run ("load Test");
			// With the language set to English, the tutorial row opens the English tutorial.
			PlayerPrefs.SetString ("idioma", "English");
			h.Run (abre.Concat (new[] { "tap 350 290", "frames 1" }).ToArray ());
			Assert.Equal ("IntroTutoIng", Application.loadedLevelName);
		}
	}

	// Viewing: favourite (40, 1184), screenshot (608, 1184), full screen (544, 128); the preview's X (600, 256), save (200, 960), Facebook (520, 960).
	[Fact]
	public void NewGuiViewingFavouriteScreenshotAndFullScreen ()
	{
		using (Harness h = new Harness (NewGui ()).WithServer ()) {
			Favoritos (h, false);
			// Recognising page 2 shows the Casa model. The favourite button (40, 1184) then saves
			// it with a toast, and it appears in the favourites list once scanning resumes.
			Assert.Contains ("[Toast] Guardado en Favoritos", h.Run ("frames 2", Reco (h, "Pagina2", "Casa.unity3d"), "frames 1", "tap 100 1230"));
			Assert.Contains ("button \"Casa\"", h.Run ("call GUI NewGUI SetEscaneando", "tap 80 1230", "wait 1.2", "screen"));
			// Closes the list and returns to viewing, where the screenshot button is.
			h.Run ("tap 590 1230", "wait 1.3", "call GUI NewGUI SetVisualizando");

			// Tap 700 1230 takes the screenshot. Three frames later the full-size capture is saved
			// and the preview is drawn at half size, centred at (800-400)/2 = 200 and (1280-640)/2
			// = 320.
			string screen = h.Run ("tap 700 1230", "frames 3", "call GUI NewGUI SetEscaneando", "frames 1", "screen");
			string foto = Assert.Single (Files (h.DataDir, "SavedScreen*.png"));
			Assert.Equal ((800, 1280), PngSize (foto));
			Assert.Contains ("button equis (600, 256, 114.3, 114.3)", screen);
			Assert.Contains ("texture (unnamed 800x1280) (200, 320, 400, 640)", screen);
			// Tap 240 1000 hits save, which copies the capture into Gallery.
			Assert.Contains ("[Toast] Imagen guardada en tu álbum de fotos", h.Run ("tap 240 1000"));
			Assert.Single (Files (Path.Combine (h.DataDir, "Gallery"), "SavedScreen*.png"));
			// Deleting the capture empties the directory, so the next checks count only new
			// captures.
			File.Delete (foto);
			// the preview is closed: scanning comes back
			Assert.Contains ("texture favoritos", h.Run ("call GUI NewGUI SetEscaneando", "frames 1", "screen"));

			// Tap 650 300 hits the preview's X, which discards the capture.
			h.Run ("call GUI NewGUI SetVisualizando", "tap 700 1230", "frames 3", "tap 650 300");
			Assert.Empty (Files (h.DataDir, "SavedScreen*.png"));

			// Tap 560 1000 hits Facebook: the capture is uploaded at half size, 400x640, the feed
			// post names the uploaded file, and the GUI returns to viewing.
			string output = h.Run ("tap 700 1230", "frames 3", "tap 560 1000", "wait 0.5");
			string upload = Assert.Single (Files (Path.Combine (h.ServerDir, "files", "uploads"), "*.png"));
			Assert.Equal ((400, 640), PngSize (upload));
			Assert.Contains ("[FB.Feed] link=http://", output);
			Assert.Contains ("/uploads/" + Path.GetFileName (upload), File.ReadAllText (Path.Combine (h.DataDir, "fb-posts.txt")));
			Assert.Contains ("texture agregaFavoritos", h.Run ("screen"));

			// Tap 600 190 hits the full-screen button (544..672, 128..256), which loads the model
			// viewer with Casa.
			h.Run ("tap 600 190", "frames 1");
			Assert.Equal ("ModeloView", Application.loadedLevelName);
			Assert.Equal ("Casa.unity3d", PlayerPrefs.GetString ("Aumendato"));
		}
	}

	[Fact]
	public void NewGuiTrackedVideoGoesFullScreenByButtonOrDoubleTap ()
	{
		using (Harness h = new Harness (NewGui ()).WithServer ()) {
			Favoritos (h, false);
			// 320000 bytes with "ftyp" at offset 4, as at the start of an MP4 file, served as the
			// page's video.
			byte[] clip = new byte[320000];
			System.Text.Encoding.ASCII.GetBytes ("ftyp").CopyTo (clip, 4);
			h.ServerFile ("files/Clip.mp4", clip);
			// After recognition, a second lets the video arrive, and the full-screen button then
			// plays it from 0 s in full screen while the GUI returns to its scanning controls.
			string output = h.Run ("frames 2", Reco (h, "Pagina1", "Clip.mp4"), "wait 1", "tap 600 190", "frames 1", "screen");
			Assert.Contains ("--Video en pantalla Completa", output);
			Assert.Contains ("[VideoPlayer] playing Clip.mp4 from 0 s, full screen", output);
			Assert.Contains ("texture flashOFF", output);
			// Two quick taps pause the video, which stays in full screen.
			output = h.Run ("wait 1", "tap 400 700", "tap 400 700");
			Assert.Contains ("[VideoPlayer] paused Clip.mp4", output);
			Assert.Contains ("full screen", output);
			// Once trackLost is set, double taps no longer reach the player.
			h.Run ("set ContetsManager ContetsManager trackLost true");
			Assert.DoesNotContain ("[VideoPlayer]", h.Run ("wait 1", "tap 400 700", "tap 400 700"));
		}
	}

	static string UiScene ()
	{
		// UIControl's fields point at the scene's loading bar, scroll list and logo, and at the
		// FavBoton template from which favourite buttons are cloned into Scroll. Loading starts
		// inactive with its fill at 0.
		return J ("[" + Db + ", " + Redes + ", " + Nube
			+ ", {'name': 'UI', 'components': [{'type': 'Canvas'}, {'type': 'UIControl', 'loading': '@UI/Loading', 'scroll': '@UI/Scroll', 'logoBase': '@UI/Logo', 'logoIng': 'logoIng', 'redes': '@Redes', 'favPref': '@FavBoton', 'videoSprite': 'videoSprite'}], 'children': ["
			+ "{'name': 'Loading', 'active': false, 'children': [{'name': 'Base', 'children': [{'name': 'Porcentaje', 'components': [{'type': 'Text'}]}]}, {'name': 'Completo', 'components': [{'type': 'Image', 'fillAmount': 0}]}]}, "
			+ "{'name': 'Scroll'}, {'name': 'Logo', 'components': [{'type': 'Image', 'sprite': 'logoEsp'}]}]}, "
			+ "{'name': 'FavBoton', 'components': [{'type': 'Image'}, {'type': 'BotonFavorito'}], 'children': [{'name': '3D', 'components': [{'type': 'Image', 'sprite': 'modelo'}]}, {'name': 'Text', 'components': [{'type': 'Text'}]}]}]");
	}

	static Transform Scroll () { return GameObject.Find ("UI/Scroll").transform; }

	[Fact]
	public void UiControlEnglishFavouritesAndLoading ()
	{
		using (Harness h = new Harness (UiScene ())) {
			Favoritos (h, false);
			// The scene is reloaded after the database is written, so UIControl reads the
			// favourites when it starts.
			h.Load ();
			// Recognising page 2 makes Casa the current content, and the logo is swapped for
			// logoIng.
			Assert.Contains ("sprite = logoIng", h.Run ("frames 2", Reco (h, "Pagina2", "Casa.unity3d"), "frames 1", "print UI/Logo Image sprite"));
			// Only Auto Rojo is a favourite at first. Its button shows the overlay's name without
			// the extension and with a space for the underscore, along with the video sprite.
			Assert.Equal (1, Scroll ().childCount);
			Assert.Contains ("text = Auto Rojo", h.Run ("print UI/Scroll/FavBoton(Clone)/Text Text text"));
			Assert.Contains ("sprite = videoSprite", h.Run ("print UI/Scroll/FavBoton(Clone)/3D Image sprite"));
			// Adding Casa twice gives a toast and an analytics event each time but only one new
			// button, so the list reads Auto Rojo then Casa.
			for (int i = 0; i < 2; i++) {
				string output = h.Run ("call UI UIControl AgregarFavoritos", "frames 1");
				Assert.Contains ("[Toast] Saved in favorites", output);
				Assert.Contains ("[Analytics] event FM_Favorito - Casa.unity3d", output);
				Assert.Equal (new[] { "Auto Rojo", "Casa" }, Scroll ().Cast<Transform> ().Select (t => t.Find ("Text").GetComponent<UnityEngine.UI.Text> ().text));
			}
			// SetLoading takes a fraction: 0.375 fills the bar to 0.375, reads 37.5%, and
			// activates the loading object.
			string loading = h.Run ("call UI UIControl SetLoading 0.375", "print UI/Loading/Base/Porcentaje Text text", "print UI/Loading/Completo Image fillAmount");
			Assert.Contains ("text = 37.5%", loading);
			Assert.Contains ("fillAmount = 0.375", loading);
			Assert.True (GameObject.Find ("UI/Loading").activeSelf);
		}
	}

	[Fact]
	public void UiControlActionsLogTheirEvents ()
	{
		using (Harness h = new Harness (UiScene ())) {
			Favoritos (h, false);
			h.Load ();
			PlayerPrefs.SetString ("idioma", "English");
			// Two camera switches go to the front camera and then back, and each action logs its
			// own analytics event.
			string output = h.Run ("frames 2", "call UI UIControl Flash", "call UI UIControl CambiarCamara", "call UI UIControl CambiarCamara",
				"call UI UIControl Compartir", "call UI UIControl ValoraApp", "call UI UIControl Correo", "call UI UIControl Web");
			Assert.Contains ("[CameraDevice] torch on", output);
			int frontal = output.IndexOf ("[CameraDevice] initialised, front camera"), trasera = output.IndexOf ("[CameraDevice] initialised, back camera");
			// The back camera appears after the front one in the log, and the object tracker
			// restarts after it.
			Assert.True (frontal > 0 && trasera > frontal, output);
			Assert.Contains ("[Vuforia] ObjectTracker started", output.Substring (trasera));
			foreach (string e in new[] { "FM_Flash", "CambiaCamara", "FM_Compartir", "FM_ValoraApp", "FM_Correo", "FM_Web" })
				Assert.Contains ("[Analytics] event " + e + " ", output);
			Assert.Contains ("[FB.Feed] link=http://ar-app.example/image/app_logo.png", output);
			Assert.Contains ("[Application.OpenURL] market://details?id=APP_PACKAGE_ID", output);
			Assert.Contains ("[Application.OpenURL] mailto:contacto@ar-app.example?subject=Comentario", output);
			Assert.Contains ("[Application.OpenURL] http://ar-app.example", output);
			// without the marker tracker the switch fails, and the camera and object tracker run again
			Vuforia.TrackerManager.Instance.GetTracker<Vuforia.MarkerTracker> ().Stop ();
			Vuforia.TrackerManager.Instance.DeinitTracker<Vuforia.MarkerTracker> ();
			output = h.Run ("call UI UIControl CambiarCamara");
			Assert.Contains ("ERRROR al cambiar la camara", output);
			// After the error the log shows, in this order, the back camera initialised, the
			// camera started and the object tracker started.
			Assert.Contains ("[CameraDevice] initialised, back camera\n[CameraDevice] started\n[Vuforia] ObjectTracker started", output.Substring (output.IndexOf ("ERRROR")));
			// Each action runs from a freshly loaded scene after page 2 is recognised. With
			// English set, Tutorial opens the English tutorial, and FullScreen leaves the
			// recognised bundle in Aumendato.
			foreach (var a in new[] { ("Tutorial", "IntroTutoIng"), ("Top5", "EscenaTop"), ("Publicaciones", "EscenaPublicaciones"), ("Stickers", "StickersRA"), ("FullScreen", "ModeloView") }) {
				h.Run ("load Test");
				h.Run ("frames 1", Reco (h, "Pagina2", "Casa.unity3d"), "call UI UIControl " + a.Item1, "frames 1");
				Assert.Equal (a.Item2, Application.loadedLevelName);
			}
			Assert.Equal ("Casa.unity3d", PlayerPrefs.GetString ("Aumendato"));
		}
	}

	[Fact]
	public void UiControlScreenshotGalleryAndPost ()
	{
		using (Harness h = new Harness (UiScene ()).WithServer ()) {
			Favoritos (h, false);
			// TomaFoto saves a full-size capture after three frames.
			h.Run ("frames 2", "call UI UIControl TomaFoto", "frames 3");
			Assert.Equal ((800, 1280), PngSize (Assert.Single (Files (h.DataDir, "SavedScreen*.png"))));
			// GuardaPreview copies the capture into Pictures and asks the media scanner to index
			// the copy.
			string output = h.Run ("call UI UIControl GuardaPreview");
			string copia = Assert.Single (Files (Path.Combine (h.DataDir, "Pictures"), "SavedScreen*.png"));
			Assert.Contains ("[Toast]  Image saved in your photo album", output);
			Assert.Contains ("[MediaScanner] scanFile " + copia, output);
			// PublicaFace uploads the capture at half size, 400x640, and posts its link within
			// half a second.
			output = h.Run ("call UI UIControl PublicaFace", "wait 0.5");
			Assert.Contains ("[Analytics] event FM_Face ", output);
			Assert.Equal ((400, 640), PngSize (Assert.Single (Files (Path.Combine (h.ServerDir, "files", "uploads"), "*.png"))));
			Assert.Contains ("[FB.Feed] link=http://", output);
		}
	}

	[Fact]
	public void FavouriteButtonOpensItsFavouriteAndGoes ()
	{
		using (Harness h = new Harness (UiScene ())) {
			// Both favourites are listed, and the first clone found by name is Auto Rojo's.
			Favoritos (h, true);
			h.Run ("frames 2");
			Assert.Contains ("[Handheld.PlayFullScreenMovie] " + h.DataDir + "/Auto_Rojo.mp4", h.Run ("call UI/Scroll/FavBoton(Clone) BotonFavorito DespliegaFavorito"));
			// The destroyed button is gone by the next frame, so the next lookup finds Casa's,
			// which loads the model viewer.
			h.Run ("call UI/Scroll/FavBoton(Clone) BotonFavorito Destruye", "frames 1");
			Assert.Equal (1, Scroll ().childCount);
			h.Run ("call UI/Scroll/FavBoton(Clone) BotonFavorito DespliegaFavorito", "frames 1");
			Assert.Equal ("ModeloView", Application.loadedLevelName);
			Assert.Equal ("Casa.unity3d", PlayerPrefs.GetString ("Aumendato"));
		}
	}

	static string GuiControlScene ()
	{
		string tex = Tex ("cambiaQR", "cambiaRA");
		// GuiControl draws its preview on the Preview mesh. The same scene serves both Main1 and
		// EasyCodeScanner.
		return J ("[" + Db + ", " + Redes + ", " + Nube + ", {'name': 'Preview', 'components': [{'type': 'MeshRenderer'}]}"
			+ ", {'name': 'GUI', 'components': [{'type': 'GuiControl', 'redes': '@Redes', 'preview': '@Preview', " + tex + "}]}]");
	}

	// 800x1280, buttons of 100: QR (100, 1180), left (0, 1180), capture (350, 1085), favourites (600, 1180), info (700, 1180), flash (675, 25).
	[Fact]
	public void GuiControlSwitchesToTheQrScannerAndBack ()
	{
		// Starts from an empty scene with two named levels registered, so loading moves between
		// them.
		using (Harness h = new Harness ("[]", ("Main1", GuiControlScene ()), ("EasyCodeScanner", GuiControlScene ()))) {
			Favoritos (h, false);
			// On entering Main1 the switch picture starts off-screen below, at y 1280.
			string output = h.Run ("load Main1", "wait 1.2", "screen");
			Assert.Contains ("Regresa RA", output);
			Assert.Contains ("texture cambiaRA (0, 1280, 800, 1280)", output);
			// After the intro, tap 150 1230 in the QR button (100..200, 1180..1280) loads the
			// scanner and records Main1 as the previous level.
			h.Run ("wait 5", "tap 150 1230", "wait 1.1");
			Assert.Equal ("EasyCodeScanner", Application.loadedLevelName);
			Assert.Equal ("Main1", PlayerPrefs.GetString ("NivelAnterior"));
			// About ten seconds into the scanner, the QR picture covers the screen and shows the
			// exit hint.
			output = h.Run ("wait 9.8", "screen");
			Assert.Contains ("texture cambiaQR (0, 0, 800, 1280)", output);
			Assert.Contains ("label \"Para salir presione el botón de cambio de cámara\"", output);
			// then slides down over a second
			float y = float.Parse (System.Text.RegularExpressions.Regex.Match (h.Run ("wait 0.7", "screen"), @"texture cambiaQR \(0, ([0-9.]+),").Groups [1].Value);
			Assert.InRange (y, 200f, 1000f);
			Assert.Contains ("Pantalla Abajo", h.Run ("wait 0.8"));
			// The same button goes back and records the scanner as the previous level, and
			// quitting resets that record to "nulo".
			h.Run ("tap 150 1230", "wait 1.1");
			Assert.Equal ("Main1", Application.loadedLevelName);
			Assert.Equal ("EasyCodeScanner", PlayerPrefs.GetString ("NivelAnterior"));
			h.Run ("quit");
			Assert.Equal ("nulo", PlayerPrefs.GetString ("NivelAnterior"));
		}
	}

	[Fact]
	public void GuiControlCaptureFavouritesAndInfo ()
	{
		using (Harness h = new Harness ("[]", ("Main1", GuiControlScene ()))) {
			h.WithServer ();
			Favoritos (h, true);
			// The taps fall in flash (675..775, 25..125) and capture (350..450, 1085..1185). The
			// capture is uploaded at a quarter of the screen, 200x320, and posted.
			string output = h.Run ("load Main1", "wait 1.2", "tap 725 75", "tap 400 1135", "wait 0.5");
			Assert.Contains ("[CameraDevice] torch on", output);
			Assert.Equal ((200, 320), PngSize (Assert.Single (Files (Path.Combine (h.ServerDir, "files", "uploads"), "*.png"))));
			Assert.Contains ("[FB.Feed] link=http://", output);
			// Info (700..800, 1180..1280) launches the Android activity.
			Assert.Contains ("[Android] com.example.actividad.MyActivity.launchActivity(android.app.Activity)", h.Run ("tap 750 1230"));
			// Favourites (600..700, 1180..1280) lists entries by overlay file name, and tapping a
			// row plays the video.
			string screen = h.Run ("tap 650 1230", "frames 1", "screen");
			Assert.Contains ("button \"Auto_Rojo.mp4\" (50, 300, 700, 100)", screen);
			Assert.Contains ("[Handheld.PlayFullScreenMovie] " + h.DataDir + "/Auto_Rojo.mp4", h.Run ("tap 400 350"));
			// The following taps end with every favourite deleted, so the list reopens with no
			// rows.
			Assert.Contains ("[Toast] Todos los favoritos fueron eliminados", h.Run ("tap 650 1230", "tap 50 1230", "tap 400 1150"));
			Assert.DoesNotContain ("button \"Auto_Rojo.mp4\"", h.Run ("tap 650 1230", "frames 1", "screen"));
		}
	}

	[Fact]
	public void ModelViewerGuiAndRotationSliders ()
	{
		// Modelo starts turned 30° and is driven by BarController, while Modelo2 is driven by
		// BarControllerV2 with offsetPos 2.
		string barras = "{'name': 'Modelo', 'rotation': [0, 30, 0]}, {'name': 'Modelo2'}, {'name': 'Barras', 'components': [{'type': 'BarController', 'objetoTrans': '@Modelo', 'miSkin': 'Piel'}, {'type': 'BarControllerV2', 'objetoTrans': '@Modelo2', 'offsetPos': 2}]}";
		string visor = J ("[{'name': 'GUI', 'components': [{'type': 'ModelViewGUIC', 'pantallaCompleta': 'pantallaCompleta', 'barraBlanca': 'barraBlanca', 'logoRA': 'logoRA'}]}, " + barras + "]");
		using (Harness h = new Harness (visor)) {
			// Pressing the bar at x 80 and then at x 400 turns Modelo to 210°, 180° from its
			// start. The later presses leave Modelo at 30° and Modelo2 at 90°.
			h.Run ("frames 1", "down 80 1200", "down 400 1200", "frames 1");
			Assert.Equal (210f, GameObject.Find ("Modelo").transform.eulerAngles.y, 2);
			h.Run ("down 720 1200", "up 720 1200", "frames 1", "down 240 1040", "up 240 1040", "frames 1");
			Assert.Equal (30f, GameObject.Find ("Modelo").transform.eulerAngles.y, 2);
			Assert.Equal (90f, GameObject.Find ("Modelo2").transform.eulerAngles.y, 2);
			// The full-screen button (544..672, 128..256) loads Main2.
			Assert.Contains ("button pantallaCompleta (544, 128, 128, 128)", h.Run ("screen"));
			h.Run ("tap 600 190", "frames 1");
			Assert.Equal ("Main2", Application.loadedLevelName);
		}
		using (Harness h = new Harness (visor)) {
			// In the model viewer Escape goes back to RAScene instead of quitting.
			Assert.DoesNotContain ("[Application.Quit]", h.Run ("frames 1", "key Escape", "frames 1"));
			Assert.Equal ("RAScene", Application.loadedLevelName);
		}
	}

	[Fact]
	public void JarTestLaunchesTheActivityAndTestLoadsItsImage ()
	{
		string escena = J ("[{'name': 'Jar', 'components': [{'type': 'JarTest'}]}, {'name': 'Pagina', 'components': [{'type': 'MeshRenderer'}, {'type': 'Test'}]}]");
		using (Harness h = new Harness (escena).WithServer ()) {
			// A 6x4 PNG served under a .jpg name, which Test loads onto the Pagina renderer.
			Texture2D img = new Texture2D (6, 4);
			h.ServerFile ("files/12345.index.jpg", img.EncodeToPNG ());
			// JarTest launches the Android activity on the first frame, and half a second lets the
			// download finish.
			string output = h.Run ("frames 1", "wait 0.5");
			Assert.Contains ("[Android] com.example.actividad.MainActivity.launchActivity(android.app.Activity)", output);
			Assert.Contains ("Is Done: True", output);
			Texture t = GameObject.Find ("Pagina").GetComponent<Renderer> ().material.mainTexture;
			Assert.Equal ((6, 4), (t.width, t.height));
		}
		// With nothing served, the material is left with no texture.
		using (Harness h = new Harness (escena).WithServer ()) {
			h.Run ("frames 1", "wait 0.5");
			Assert.Null (GameObject.Find ("Pagina").GetComponent<Renderer> ().material.mainTexture);
		}
	}
}
