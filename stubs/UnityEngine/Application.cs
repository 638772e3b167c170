// Stand-in for UnityEngine's Application, Screen, Time, Input, PlayerPrefs, Debug, Resources and
// SystemInfo: the values the Player sets, PlayerPrefs in a file, logs to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates UnityEngine's application-level statics. The Player program sets the screen, time,
	/// input and gyroscope state. PlayerPrefs persist to a text file in persistentDataPath,
	/// Resources.Load reads files under the source folder, and logging goes to standard output.
	/// </summary>
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Application
	{
		public static string persistentDataPath = Path.Combine (Path.GetTempPath (), "player-data");
		/// <summary>The checkout's src/ folder, found upwards from the running program.</summary>
		public static string SourceFolder {
			get {
				for (DirectoryInfo d = new DirectoryInfo (AppContext.BaseDirectory); d != null; d = d.Parent)
					if (File.Exists (Path.Combine (d.FullName, "src", "Game.csproj"))) return Path.Combine (d.FullName, "src");
				return AppContext.BaseDirectory;
			}
		}
		public static string streamingAssetsPath = Path.Combine (SourceFolder, "StreamingAssets");
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get { return Engine.Levels.IndexOf (loadedLevelName); } }
		public static void LoadLevel (string name) { Engine.RequestLoad (name); }
		public static void LoadLevel (int index) { Engine.RequestLoad (Engine.LevelName (index)); }
		/// <summary>
		/// Only prints the URL, whereas Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL (string url) { Console.WriteLine ("[Application.OpenURL] " + url); }
		/// <summary>
		/// Only prints a line, whereas Unity closes the player (and ignores the call in the
		/// editor).
		/// </summary>
		public static void Quit () { Console.WriteLine ("[Application.Quit]"); }
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 1280;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}

	public static class Time
	{
		public const float FrameTime = 1f / 30f;
		public static float time { get; private set; }
		/// <summary>
		/// Always one thirtieth of a second, whereas Unity reports the measured duration of the
		/// last frame.
		/// </summary>
		public static float deltaTime { get { return FrameTime; } }
		public static int frameCount { get; private set; }
		internal static void Advance () { frameCount++; time = frameCount * FrameTime; }
		internal static void Reset () { frameCount = 0; time = 0f; }
	}

	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Quaternion attitude { get; set; } = Quaternion.identity;
	}

	/// <summary>Input as the Player sets it for the next frame; button downs and ups last one frame.</summary>
	public static class Input
	{
		static bool button, down, up;
		static Vector3 mouse;
		static float wheel;
		static HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		static List<Touch> touchList = new List<Touch> ();
		static Dictionary<int, Vector2> lastTouch = new Dictionary<int, Vector2> ();
		static Gyroscope gyroscope = new Gyroscope ();

		public static Vector3 mousePosition { get { return mouse; } }
		public static Vector3 acceleration { get; set; }
		public static Gyroscope gyro { get { return gyroscope; } }
		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray (); } }
		public static Touch GetTouch (int i) { return touchList [i]; }
		/// <summary>
		/// Only button 0 is ever down here; Unity also reports the right (1) and middle (2)
		/// buttons.
		/// </summary>
		public static bool GetMouseButton (int b) { return b == 0 && button; }
		public static bool GetMouseButtonDown (int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp (int b) { return b == 0 && up; }
		public static bool GetButtonDown (string name) { return name == "Fire1" && down; }
		public static bool GetButtonUp (string name) { return name == "Fire1" && up; }
		public static bool GetKeyDown (KeyCode k) { return keys.Contains (k); }
		public static float GetAxis (string name) { return name == "Mouse ScrollWheel" ? wheel : 0f; }

		// ---- set by the Player (screen pixels with the origin at the top left) ----
		static Vector3 ToUnity (float x, float y) { return new Vector3 (x, Screen.height - y, 0f); }
		public static void MouseDown (float x, float y) { mouse = ToUnity (x, y); button = true; down = true; }
		public static void MouseUp (float x, float y) { mouse = ToUnity (x, y); button = false; up = true; }
		public static void MouseMove (float x, float y) { mouse = ToUnity (x, y); }
		public static void PressKey (KeyCode k) { keys.Add (k); }
		public static void Scroll (float value) { wheel = value; }
		/// <summary>From now on the device has a gyroscope with that attitude.</summary>
		public static void SetGyro (Vector3 euler) { SystemInfo.supportsGyroscope = true; gyroscope.attitude = Quaternion.Euler (euler.x, euler.y, euler.z); }
		public static void SetTouch (int id, TouchPhase phase, float x, float y)
		{
			Vector2 p = ToUnity (x, y);
			Vector2 last;
			Vector2 delta = phase != TouchPhase.Began && lastTouch.TryGetValue (id, out last) ? p - last : Vector2.zero;
			lastTouch [id] = p;
			if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) lastTouch.Remove (id);
			touchList.RemoveAll (t => t.fingerId == id);
			touchList.Add (new Touch { fingerId = id, position = p, deltaPosition = delta, deltaTime = Time.deltaTime, phase = phase });
			touchList.Sort ((a, b) => a.fingerId.CompareTo (b.fingerId));
		}
		internal static void EndFrame () { down = false; up = false; wheel = 0f; keys.Clear (); touchList.Clear (); }
		internal static void Reset () { EndFrame (); button = false; mouse = Vector3.zero; acceleration = Vector3.zero; lastTouch.Clear (); gyroscope = new Gyroscope (); SystemInfo.supportsGyroscope = false; }
	}

	/// <summary>PlayerPrefs, kept in a file in persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, string> values = new Dictionary<string, string> ();
		static string FilePath { get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values ()
		{
			if (loadedFrom != FilePath) {
				loadedFrom = FilePath;
				values = new Dictionary<string, string> ();
				if (File.Exists (FilePath))
					foreach (string line in File.ReadAllLines (FilePath)) {
						int tab = line.IndexOf ('\t');
						if (tab > 0) values [line.Substring (0, tab)] = Uri.UnescapeDataString (line.Substring (tab + 1));
					}
			}
			return values;
		}
		public static void Save ()
		{
			Directory.CreateDirectory (Application.persistentDataPath);
			File.WriteAllLines (FilePath, Values ().OrderBy (p => p.Key).Select (p => p.Key + "\t" + Uri.EscapeDataString (p.Value)));
		}
		/// <summary>
		/// Every Set rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set (string key, string v) { Values () [key] = v; Save (); }
		public static void SetString (string key, string v) { Set (key, "s:" + v); }
		public static void SetInt (string key, int v) { Set (key, "i:" + v); }
		public static void SetFloat (string key, float v) { Set (key, "f:" + v.ToString (System.Globalization.CultureInfo.InvariantCulture)); }
		static string Get (string key, string prefix)
		{
			string v;
			return Values ().TryGetValue (key, out v) && v.StartsWith (prefix) ? v.Substring (2) : null;
		}
		public static string GetString (string key) { return GetString (key, ""); }
		public static string GetString (string key, string def) { return Get (key, "s:") ?? def; }
		public static int GetInt (string key) { return GetInt (key, 0); }
		public static int GetInt (string key, int def) { string v = Get (key, "i:"); return v == null ? def : int.Parse (v); }
		public static float GetFloat (string key) { return GetFloat (key, 0f); }
		public static float GetFloat (string key, float def) { string v = Get (key, "f:"); return v == null ? def : float.Parse (v, System.Globalization.CultureInfo.InvariantCulture); }
		/// <summary>Every key with its value, for the Player's `prefs`.</summary>
		public static IEnumerable<KeyValuePair<string, string>> All () { return Values ().OrderBy (p => p.Key).Select (p => new KeyValuePair<string, string> (p.Key, p.Value.Substring (2))); }
	}

	public static class Debug
	{
		/// <summary>
		/// Always true here; Unity gives true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log (object message) { Console.WriteLine (message == null ? "Null" : message.ToString ()); }
		public static void LogWarning (object message) { Console.WriteLine ("Warning: " + message); }
		public static void LogError (object message) { Console.WriteLine ("Error: " + message); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-player"; } }
		/// <summary>Whether the device has a gyroscope (none unless the Player's `gyro` says so).</summary>
		public static bool supportsGyroscope { get; internal set; }
	}

	public class TextAsset : Object
	{
		string content = "";
		public string text { get { return content; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes (content); } }
		internal void SetText (string t) { content = t; }
	}

	/// <summary>Resources.Load: src/Resources/PATH.json is a prefab, an image a Texture2D, a .txt a TextAsset.</summary>
	public static class Resources
	{
		public static string Folder = Path.Combine (Application.SourceFolder, "Resources");
		static Dictionary<string, Object> loaded = new Dictionary<string, Object> ();

		public static Object Load (string path) { return Load (path, typeof (Object)); }
		public static T Load<T> (string path) where T : Object { return (T)Load (path, typeof (T)); }
		public static Object Load (string path, Type type)
		{
			string p = Path.Combine (Folder, path.TrimStart ('/'));
			Object o;
			if (loaded.TryGetValue (p, out o)) return type.IsInstanceOfType (o) ? o : null;
			if (File.Exists (p + ".json")) o = SceneFile.LoadPrefab (File.ReadAllText (p + ".json"));
			else if (File.Exists (p + ".txt")) { TextAsset t = new TextAsset (); t.SetText (File.ReadAllText (p + ".txt")); o = t; }
			else {
				string img = new[] { ".png", ".jpg", ".jpeg" }.Select (e => p + e).FirstOrDefault (File.Exists);
				if (img != null) {
					Texture2D tex = new Texture2D (2, 2);
					tex.LoadImage (File.ReadAllBytes (img));
					o = tex;
				}
			}
			if (o == null) return null;
			o.name = Path.GetFileName (path);
			loaded [p] = o;
			return type.IsInstanceOfType (o) ? o : null;
		}
		/// <summary>
		/// Frees nothing here, whereas Unity unloads assets that are no longer referenced and
		/// returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets () { }
	}
}
