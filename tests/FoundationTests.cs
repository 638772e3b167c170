// The common scripts through the Player: the start scene, one GlobalControl, menus, timed removal,
// motion, spawning, taps and the pause notice.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts one of the shared scripts in a small scene and checks the objects, levels,
/// preferences or log that result.
/// </summary>
public class FoundationTests
{
	/// <summary>
	/// A MainCamera for the tap test, which needs a camera in the scene.
	/// </summary>
	const string Cam = "{\"name\": \"Main Camera\", \"tag\": \"MainCamera\", \"components\": [{\"type\": \"Camera\"}]}";

	static string Level (string lang, int vioTuto)
	{
		using (Harness h = new Harness ("[{\"name\": \"Start\", \"components\": [{\"type\": \"Trafico\"}]}]")) {
			// The language is set through h.Load before any frame runs. VioTuto = 1 records that
			// the tutorial was seen.
			h.Load (lang);
			if (vioTuto == 1) PlayerPrefs.SetInt ("VioTuto", 1);
			string output = h.Run ("frames 2", "prefs");
			Assert.Contains ("idioma = " + lang, output);
			return Application.loadedLevelName;
		}
	}

	[Fact]
	public void StartSceneChoosesTheTutorialByLanguageOrTheMainScene ()
	{
		Assert.Equal ("IntroTutoIng", Level ("English", 0));
		Assert.Equal ("IntroTuto", Level ("Spanish", 0));
		// A seen tutorial goes straight to Main2, whatever the language.
		Assert.Equal ("Main2", Level ("English", 1));
	}

	[Fact]
	public void OneGlobalControlIsKeptAcrossLevels ()
	{
		string scene = "[{\"name\": \"GC1\", \"components\": [{\"type\": \"GlobalControl\"}]}, {\"name\": \"GC2\", \"components\": [{\"type\": \"GlobalControl\"}]}, {\"name\": \"Other\"}]";
		using (Harness h = new Harness (scene, ("Next", "[{\"name\": \"Fresh\"}]"))) {
			h.Run ("frames 1");
			// Two GlobalControls start, and after one frame only one is left.
			Assert.Single (Object.FindObjectsOfType (typeof (GlobalControl)));
			h.Run ("load Next");
			// The first GlobalControl survives the level change, while Other is unloaded with its
			// scene.
			Assert.NotNull (GameObject.Find ("GC1"));
			Assert.NotNull (GameObject.Find ("Fresh"));
			Assert.Null (GameObject.Find ("Other"));
		}
	}

	[Fact]
	public void MenusSetTheGameTypeAndLoadTheirLevels ()
	{
		// Cats starts inactive, and GameObject.Find only returns active objects.
		string scene = "[{\"name\": \"GC\", \"components\": [{\"type\": \"GlobalControl\"}]}, {\"name\": \"Menu\", \"components\": [{\"type\": \"MainMenuActions\", \"GO_MainMenu_CO\": \"@Main\", \"GO_CatSel_CO\": \"@Cats\"}, {\"type\": \"RALoaderScriptsDummy\"}, {\"type\": \"Salir360\"}]}, {\"name\": \"Main\"}, {\"name\": \"Cats\", \"active\": false}]";
		using (Harness h = new Harness (scene)) {
			h.Run ("frames 1", "call Menu MainMenuActions GameTypeSelection 2");
			Assert.Equal (2, GlobalControl.Instance.gametype);
			// Game type 2 switches the menu panels instead of loading a level.
			Assert.True (GameObject.Find ("Cats") != null && GameObject.Find ("Main") == null);
		}
		// Game types 1 and 3 both load LanzaDado, and 4 loads RALoader.
		foreach (var c in new[] { (1, "LanzaDado"), (3, "LanzaDado"), (4, "RALoader") })
			using (Harness h = new Harness (scene)) {
				h.Run ("frames 1", "call Menu MainMenuActions GameTypeSelection " + c.Item1, "frames 1");
				Assert.Equal (c.Item1, GlobalControl.Instance.gametype);
				Assert.Equal (c.Item2, Application.loadedLevelName);
			}
		using (Harness h = new Harness (scene)) {
			h.Run ("frames 1", "call Menu MainMenuActions ChangeScene Preguntas", "frames 1");
			Assert.Equal ("Preguntas", Application.loadedLevelName);
		}
		using (Harness h = new Harness (scene)) {
			h.Run ("frames 1", "call Menu MainMenuActions GameTypeSelection 2", "call Menu RALoaderScriptsDummy BackToHome", "frames 1");
			// BackToHome resets the game type to 0 before loading eldedor.
			Assert.Equal (0, GlobalControl.Instance.gametype);
			Assert.Equal ("eldedor", Application.loadedLevelName);
		}
		using (Harness h = new Harness (scene)) {
			string prefs = h.Run ("frames 1", "call Menu Salir360 RegresaMain", "frames 1", "prefs");
			Assert.Contains ("NextScene = Main2", prefs);
			Assert.Contains ("IDImagen = 0", prefs);
			Assert.Contains ("Orientacion = 0", prefs);
			Assert.Equal ("Loading", Application.loadedLevelName);
		}
	}

	[Fact]
	public void TimedRemovalTakesTheObjectOrItsTargetAfterItsLifetime ()
	{
		// Temp removes itself after 1 s. Remover removes Victim after 0.5 s. Undefined has a
		// lifetime of 0, so it only logs and Kept stays.
		string scene = "[{\"name\": \"Temp\", \"components\": [{\"type\": \"DestruyeObjeto\", \"tiempoVida\": 1}]}, {\"name\": \"Remover\", \"components\": [{\"type\": \"DestruyeObjetoV2\", \"tiempoVida\": 0.5, \"target\": \"@Victim\"}]}, {\"name\": \"Victim\"}, {\"name\": \"Undefined\", \"components\": [{\"type\": \"DestruyeObjetoV2\", \"tiempoVida\": 0, \"target\": \"@Kept\"}]}, {\"name\": \"Kept\"}]";
		using (Harness h = new Harness (scene)) {
			string output = h.Run ("wait 0.4");
			Assert.Contains ("No se ha definido un tiempo de vida del objeto", output);
			Assert.NotNull (GameObject.Find ("Victim"));
			// 0.6 s in total: past Victim's 0.5 s but short of Temp's 1 s.
			h.Run ("wait 0.2");
			Assert.Null (GameObject.Find ("Victim"));
			Assert.NotNull (GameObject.Find ("Temp"));
			// At 1.1 s Temp's own lifetime has passed too.
			h.Run ("wait 0.5");
			Assert.Null (GameObject.Find ("Temp"));
			Assert.NotNull (GameObject.Find ("Kept"));
		}
	}

	[Fact]
	public void MotionFollowsTimeAndTargets ()
	{
		string scene = "[{\"name\": \"Boat\", \"components\": [{\"type\": \"BobbingBoat\"}]}, {\"name\": \"Eye\", \"components\": [{\"type\": \"LookAtObjeto\", \"objSeguir\": \"@Goal\"}]}, {\"name\": \"Goal\", \"position\": [5, 0, 0]}]";
		using (Harness h = new Harness (scene)) {
			h.Run ("frames 30");
			Transform boat = GameObject.Find ("Boat").transform;
			// The boat's height and tilt follow Time.time: y = cos(t) * 0.06 - 0.15 and x = sin(t)
			// * 5.
			Assert.Equal (Mathf.Cos (Time.time) * 0.06f - 0.15f, boat.position.y, 3);
			Assert.Equal (Mathf.Sin (Time.time) * 5f, boat.eulerAngles.x, 1);
			// Goal lies along +x from the origin, so facing it turns the Eye 90 degrees about y.
			Assert.Equal (90f, GameObject.Find ("Eye").transform.eulerAngles.y, 1);
		}
	}

	static Vector3 Advance (string type, int seconds)
	{
		// Moves the object's own position toward z = 4 at speed 10. tipoAvance chooses what
		// happens at the end.
		string scene = "[{\"name\": \"Mover\", \"components\": [{\"type\": \"Avanza\", \"target\": \"@Mover\", \"endPos\": [0, 0, 4], \"speed\": 10, \"transformacion\": \"POSICION\", \"tipoAvance\": \"" + type + "\"}]}]";
		using (Harness h = new Harness (scene)) {
			string output = h.Run ("frames 1", "call Mover Avanza IniciaAvance", "wait " + seconds);
			Assert.Contains ("IniciaAvance", output);
			Assert.Contains ("Termino Avance", output);
			return GameObject.Find ("Mover").transform.position;
		}
	}

	[Fact]
	public void AvanzaReachesItsEndThenLoopsBouncesOrStops ()
	{
		// ONCE stops exactly at the end. After 6 s, LOOP and BOUNCE are short of it because they
		// keep moving.
		Assert.Equal (new Vector3 (0, 0, 4), Advance ("ONCE", 6));
		Vector3 loop = Advance ("LOOP", 6);
		Assert.True (loop.z < 4f, "LOOP starts again from the beginning");
		Vector3 bounce = Advance ("BOUNCE", 6);
		Assert.True (bounce.z < 4f, "BOUNCE comes back");
	}

	[Fact]
	public void SpawningCopiesThePrefabWithItsPlacement ()
	{
		// The V2 spawner places its copy by itself with pos, rot and sca. InstanciaObjeto has no
		// objeto set and only logs the error. Explosion puts copies of Fire and Sparks under
		// Spawner.
		string scene = "[{\"name\": \"Spawner\", \"components\": [{\"type\": \"InstanciaObjetoV2\", \"objeto\": \"@Box\", \"autoInstanciar\": true, \"pos\": [1, 2, 3], \"rot\": [0, 90, 0], \"sca\": [2, 2, 2]}, {\"type\": \"InstanciaObjeto\"}, {\"type\": \"Explosion\", \"explo\": \"@Fire\", \"chispas\": \"@Sparks\"}]},"
			+ "{\"name\": \"Box\", \"children\": [{\"name\": \"Lid\"}]}, {\"name\": \"Fire\"}, {\"name\": \"Sparks\"}]";
		using (Harness h = new Harness (scene)) {
			string output = h.Run ("frames 1", "call Spawner InstanciaObjeto Instanciar", "call Spawner Explosion Explota");
			Transform copy = GameObject.Find ("Box(Clone)").transform;
			Assert.Equal (new Vector3 (1, 2, 3), copy.position);
			Assert.Equal (90f, copy.eulerAngles.y, 1);
			Assert.Equal (new Vector3 (2, 2, 2), copy.localScale);
			Assert.NotNull (copy.Find ("Lid"));
			Assert.Contains ("!!!ERROR No se ha definido un objeto a instanciar", output);
			Transform spawner = GameObject.Find ("Spawner").transform;
			Assert.Equal (2, spawner.childCount);
			// Fire is expected at this local offset from the spawner.
			Assert.Equal (new Vector3 (1f, 0.18f, -1f), spawner.Find ("Fire(Clone)").localPosition);
			Assert.NotNull (spawner.Find ("Sparks(Clone)"));
		}
	}

	[Fact]
	public void ATapOnTheObjectOpensItsUrl ()
	{
		// Both colliders sit 5 units ahead. Lost's OpenUrl names a camera that is not in the
		// scene.
		string scene = "[" + Cam + ", {\"name\": \"Link\", \"position\": [0, 0, 5], \"components\": [{\"type\": \"BoxCollider\"}, {\"type\": \"OpenUrlV3\", \"url\": \"http://example.test/page\"}]},"
			+ "{\"name\": \"Lost\", \"position\": [0, 0, 5], \"components\": [{\"type\": \"BoxCollider\"}, {\"type\": \"OpenUrl\", \"url\": \"http://example.test/other\", \"cameraName\": \"NoSuchCamera\"}]}]";
		using (Harness h = new Harness (scene)) {
			// A tap near the corner misses both objects.
			Assert.DoesNotContain ("OpenURL", h.Run ("frames 1", "tap 50 50"));
			string output = h.Run ("tap 400 640");
			Assert.Contains ("OpenURL] http://example.test/page", output);
			// Only the OpenUrlV3 link opens. The OpenUrl whose camera is missing does nothing.
			Assert.DoesNotContain ("other", output);
		}
	}

	[Fact]
	public void PauseIsNoticed ()
	{
		using (Harness h = new Harness ("[{\"name\": \"Notes\", \"components\": [{\"type\": \"EventNotifications\"}]}]")) {
			h.Run ("frames 1", "pause on");
			// The pause command alone is enough to set paused.
			Assert.True (GameObject.Find ("Notes").GetComponent<EventNotifications> ().paused);
		}
	}
}
