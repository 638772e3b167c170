// Stand-in for the Unity host itself: it keeps the objects, calls the scripts' messages by name,
// runs frames and coroutines, copies and destroys objects and loads levels. The Player drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> objects = new List<GameObject> ();
		static HashSet<Object> kept = new HashSet<Object> ();
		static HashSet<Component> awake = new HashSet<Component> ();
		static List<MonoBehaviour> pendingStart = new List<MonoBehaviour> ();
		static List<Coroutine> coroutines = new List<Coroutine> ();
		static List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>> ();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
		static string levelToLoad;
		internal static bool inGUI;

		/// <summary>Folder of the scene files that LoadLevel reads.</summary>
		public static string ScenesFolder;
		/// <summary>Level names in build order (levels.txt in the scenes folder, then each level as it is first loaded).</summary>
		public static List<string> Levels = new List<string> ();
		public static event Action<string> LevelLoaded;

		/// <summary>Forgets every object, as a new start of the program.</summary>
		public static void Reset ()
		{
			foreach (GameObject g in objects.ToArray ()) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear (); kept.Clear (); awake.Clear (); pendingStart.Clear (); coroutines.Clear (); toDestroy.Clear ();
			levelToLoad = null; Levels.Clear (); ScenesFolder = null;
			Time.Reset ();
			Input.Reset ();
			Application.loadedLevelName = "";
		}

		internal static void Register (GameObject g) { if (!SceneFile.CreatingAsset) objects.Add (g); }
		public static IEnumerable<GameObject> AllObjects () { return objects.Where (g => !g.destroyed).ToArray (); }
		public static IEnumerable<GameObject> Roots () { return AllObjects ().Where (g => g.transform.parent == null); }

		internal static GameObject Find (string name)
		{
			if (string.IsNullOrEmpty (name)) return null;
			bool rooted = name.StartsWith ("/");
			string[] parts = name.Trim ('/').Split ('/');
			foreach (GameObject g in objects) {
				if (g.destroyed || !g.activeInHierarchy || g.name != parts [parts.Length - 1]) continue;
				Transform t = g.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) {
					t = t.parent;
					ok = t != null && t.name == parts [i];
				}
				if (ok && (!rooted || t.parent == null)) return g;
			}
			return null;
		}

		// ---- components and messages ----

		internal static Component NewComponent (Type type, GameObject g)
		{
			Component c = (Component)Activator.CreateInstance (type, true);
			c.go = g;
			g.components.Add (c);
			return c;
		}

		internal static bool IsAwake (Component c) { return awake.Contains (c); }

		internal static void AwakeComponent (Component c)
		{
			if (awake.Contains (c) || c.destroyed) return;
			awake.Add (c);
			Call (c, "Awake");
			if (c is MonoBehaviour) {
				if (((Behaviour)c).enabled) Call (c, "OnEnable");
				pendingStart.Add ((MonoBehaviour)c);
			}
		}

		/// <summary>Wakes every component of an object that became active, and of its active children.</summary>
		internal static void Activated (GameObject g)
		{
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray ()) {
				if (!awake.Contains (c)) AwakeComponent (c);
				else if (c is MonoBehaviour && ((Behaviour)c).enabled) Call (c, "OnEnable");
			}
			foreach (Transform t in g.transform.children.ToArray ())
				if (t.gameObject.active) Activated (t.gameObject);
		}

		internal static void Deactivated (GameObject g)
		{
			foreach (Transform t in g.transform.children.ToArray ())
				if (t.gameObject.active) Deactivated (t.gameObject);
			foreach (Component c in g.components.ToArray ())
				if (c is MonoBehaviour && awake.Contains (c)) {
					if (((Behaviour)c).enabled) Call (c, "OnDisable");
					StopCoroutines ((MonoBehaviour)c, null);
				}
		}

		static MethodInfo Method (Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (methods.TryGetValue (key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (x => x.Name == name && x.GetParameters ().Length == args && !x.IsGenericMethodDefinition);
			if (m == null && args == 1) m = Method (type, name, 0);
			methods [key] = m;
			return m;
		}

		/// <summary>Calls a message on one component, as Unity does: found by name, any access; an exception is logged.</summary>
		public static object Invoke (Object target, string name, object[] args)
		{
			MethodInfo m = Method (target.GetType (), name, args == null ? 0 : args.Length);
			if (m == null) return null;
			try {
				object r = m.Invoke (target, m.GetParameters ().Length == 0 ? null : args);
				if (r is IEnumerator && target is MonoBehaviour && name != "StartCoroutine" && IsMessage (name))
					return StartCoroutine ((MonoBehaviour)target, (IEnumerator)r);
				return r;
			} catch (TargetInvocationException e) {
				LogException (e.InnerException);
				return null;
			}
		}
		static bool IsMessage (string name) { return name == "Start" || name == "Awake" || name.StartsWith ("On"); }

		internal static void Call (Component c, string name) { Invoke (c, name, null); }

		internal static void Send (Object target, string name, object[] args)
		{
			if (target is GameObject) {
				foreach (Component c in ((GameObject)target).components.ToArray ())
					if (!(c is Behaviour) || ((Behaviour)c).enabled) Invoke (c, name, args);
			} else Invoke (target, name, args);
		}

		/// <summary>Sends a message to every active, enabled behaviour of every active object.</summary>
		public static void Broadcast (string name, params object[] args)
		{
			foreach (MonoBehaviour b in Live ()) Invoke (b, name, args.Length == 0 ? null : args);
		}

		static IEnumerable<MonoBehaviour> Live ()
		{
			foreach (GameObject g in objects.ToArray ())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray ())
						if (c is MonoBehaviour && ((Behaviour)c).enabled && !c.destroyed && awake.Contains (c) && c.go.activeInHierarchy)
							yield return (MonoBehaviour)c;
		}

		public static void LogException (Exception e)
		{
			Debug.LogError (e.GetType ().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine, owner = owner };
			Step (c);
			if (!c.done) coroutines.Add (c);
			return c;
		}

		static void Step (Coroutine c)
		{
			try {
				if (c.routine.MoveNext ()) {
					object y = c.routine.Current;
					if (y is IEnumerator) y = StartCoroutine (c.owner, (IEnumerator)y);
					c.waitingOn = y;
					c.stepFrame = Time.frameCount;
				} else c.done = true;
			} catch (Exception e) {
				c.done = true;
				LogException (e);
			}
		}

		internal static void StopCoroutines (MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == owner && (routine == null || c.routine == routine)) c.done = true;
		}

		static void RunCoroutines (bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray ()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if ((c.waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
				if (!endOfFrame && c.stepFrame == Time.frameCount) continue;
				if (c.waitingOn is YieldInstruction && ((YieldInstruction)c.waitingOn).KeepWaiting ()) continue;
				Step (c);
			}
			coroutines.RemoveAll (c => c.done);
		}

		// ---- destroy, keep, clone ----

		internal static void ScheduleDestroy (Object obj, float delay) { toDestroy.Add (new KeyValuePair<Object, float> (obj, Time.time + delay)); }
		internal static void KeepOnLoad (Object obj)
		{
			GameObject g = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if (g != null) kept.Add (g.transform.root.gameObject);
		}

		internal static void DestroyNow (Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject) {
				GameObject g = (GameObject)obj;
				if (g.activeInHierarchy) Deactivated (g);
				foreach (Transform t in g.transform.children.ToArray ()) DestroyNow (t.gameObject);
				foreach (Component c in g.components.ToArray ()) {
					if (awake.Contains (c)) Call (c, "OnDestroy");
					c.destroyed = true;
					awake.Remove (c);
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove (g.transform);
				g.destroyed = true;
				objects.Remove (g);
				kept.Remove (g);
			} else if (obj is Transform) {
				DestroyNow (((Transform)obj).gameObject);
			} else if (obj is Component) {
				Component c = (Component)obj;
				if (c is MonoBehaviour && awake.Contains (c)) {
					if (((Behaviour)c).enabled && c.go.activeInHierarchy) Call (c, "OnDisable");
					Call (c, "OnDestroy");
					StopCoroutines ((MonoBehaviour)c, null);
				}
				c.destroyed = true;
				awake.Remove (c);
				c.go.components.Remove (c);
			} else obj.destroyed = true;
		}

		/// <summary>Instantiate: a deep copy of the object with its children and components; references into the copy are re-pointed.</summary>
		internal static Object Clone (Object original)
		{
			// Anything but a GameObject or a component comes back as the same object, not a copy.
			// Unity's Instantiate copies any Object, such as a material or a ScriptableObject.
			if (!(original is GameObject) && !(original is Component)) return original;
			GameObject src = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject copy = CopyTree (src, null, map);
			foreach (KeyValuePair<Object, Object> p in map.ToArray ())
				if (p.Key is Component && !(p.Key is Transform)) CopyFields ((Component)p.Key, (Component)p.Value, map);
			copy.name = src.name + "(Clone)";
			Activated (copy);
			return original is GameObject ? copy : map [original];
		}

		static GameObject CopyTree (GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject (src.name);
			g.active = src.active;
			g.tag = src.tag;
			map [src] = g;
			map [src.transform] = g.transform;
			if (parent != null) g.transform.SetParent (parent, false);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform) && !c.destroyed) map [c] = NewComponent (c.GetType (), g);
			foreach (Transform child in src.transform.children.ToArray ())
				CopyTree (child.gameObject, g.transform, map);
			return g;
		}

		static IEnumerable<FieldInfo> Fields (Type type)
		{
			for (Type t = type; t != null && t != typeof (Component) && t != typeof (Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		/// <summary>Fields that Unity's serializer keeps: public or [SerializeField], and every field of an engine stand-in.</summary>
		internal static bool Serialized (FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly && !IsStub (f.DeclaringType) || f.IsDefined (typeof (NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined (typeof (SerializeField), false) || IsStub (f.DeclaringType);
		}
		static bool IsStub (Type t) { return t.Assembly == typeof (Engine).Assembly; }

		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
			foreach (FieldInfo f in Fields (from.GetType ()))
				if (Serialized (f)) f.SetValue (to, CopyValue (f.GetValue (from), map));
		}

		static object CopyValue (object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType ().IsPrimitive || v.GetType ().IsEnum) return v;
			if (v is Object) { Object o; return map.TryGetValue ((Object)v, out o) ? o : v; }
			if (v is Array) {
				Array a = (Array)v, b = Array.CreateInstance (a.GetType ().GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue (CopyValue (a.GetValue (i), map), i);
				return b;
			}
			Type t = v.GetType ();
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) {
				IList l = (IList)Activator.CreateInstance (t);
				foreach (object e in (IList)v) l.Add (CopyValue (e, map));
				return l;
			}
			if (t.IsDefined (typeof (SerializableAttribute), false) && !t.IsValueType && t.Namespace != "System" && t.GetConstructor (Type.EmptyTypes) != null) {
				object n = Activator.CreateInstance (t);
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (Serialized (f)) f.SetValue (n, CopyValue (f.GetValue (v), map));
				return n;
			}
			// Values of other types, such as a Dictionary in a public field, are handed to the
			// clone by reference, so the original and the copy share one instance. Unity does not
			// serialize dictionaries, so its clone keeps whatever its own field initializer made.
			return v;
		}

		/// <summary>Unity's serializer defaults: null strings "", arrays and lists empty, [Serializable] classes new (and filled alike).</summary>
		internal static void SetSerializerDefaults (Component c)
		{
			if (!IsStub (c.GetType ())) FillDefaults (c, Fields (c.GetType ()), 0);
		}

		static void FillDefaults (object o, IEnumerable<FieldInfo> fields, int depth)
		{
			foreach (FieldInfo f in fields) {
				if (!Serialized (f)) continue;
				Type t = f.FieldType;
				object v = f.GetValue (o);
				if (v == null) {
					if (t == typeof (string)) f.SetValue (o, "");
					else if (t.IsArray) f.SetValue (o, Array.CreateInstance (t.GetElementType (), 0));
					else if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) f.SetValue (o, Activator.CreateInstance (t));
					else if (IsSerializableClass (t)) f.SetValue (o, v = Activator.CreateInstance (t));
				}
				if (v != null && IsSerializableClass (t) && depth < 8)
					FillDefaults (v, t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), depth + 1);
			}
		}
		static bool IsSerializableClass (Type t)
		{
			return !typeof (Object).IsAssignableFrom (t) && t.IsClass && t != typeof (string) && !t.IsArray && !t.IsGenericType
				&& t.IsDefined (typeof (SerializableAttribute), false) && t.GetConstructor (Type.EmptyTypes) != null;
		}

		// ---- frames ----

		/// <summary>Runs one frame: starts, physics, Update, coroutines, LateUpdate, cameras, OnGUI, end of frame, destroys, level load.</summary>
		public static void Frame ()
		{
			Time.Advance ();
			WWW.FrameStep ();
			RunStarts ();
			// Physics steps once per frame here, and no FixedUpdate message is ever sent. Unity
			// steps physics at a fixed time step and calls FixedUpdate there.
			Physics.Step ();
			foreach (MonoBehaviour b in Live ()) Call (b, "Update");
			RunCoroutines (false);
			foreach (GameObject g in objects.ToArray ())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray ())
						if (!c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) c.OnFrame ();
			foreach (MonoBehaviour b in Live ()) Call (b, "LateUpdate");
			foreach (string m in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
				foreach (MonoBehaviour b in Live ())
					if (b.GetComponent<Camera> () != null && b.GetComponent<Camera> ().enabled) Call (b, m);
			GUI.BeginFrame ();
			inGUI = true;
			// OnGUI runs once per frame here, so each control sees that frame's mouse state once.
			// Unity calls OnGUI several times a frame, once for layout, once for repaint and once
			// for each input event.
			foreach (MonoBehaviour b in Live ()) Call (b, "OnGUI");
			inGUI = false;
			GUI.EndFrame ();
			RunCoroutines (true);
			// Scheduled destroys fall due only here, after OnGUI and the end-of-frame coroutines,
			// so an object destroyed in Update still draws in this frame's OnGUI. Unity destroys
			// it before that frame is rendered.
			foreach (KeyValuePair<Object, float> p in toDestroy.ToArray ())
				if (p.Value <= Time.time + 1E-05f) {
					toDestroy.Remove (p);
					DestroyNow (p.Key);
				}
			Input.EndFrame ();
			if (levelToLoad != null) {
				string level = levelToLoad;
				levelToLoad = null;
				LoadLevel (level);
			}
		}

		static void RunStarts ()
		{
			while (pendingStart.Count > 0) {
				MonoBehaviour[] list = pendingStart.ToArray ();
				pendingStart.Clear ();
				foreach (MonoBehaviour b in list) {
					if (b.destroyed) continue;
					if (!b.enabled || !b.go.activeInHierarchy) { pendingStart.Add (b); continue; }
					Call (b, "Start");
				}
				if (pendingStart.All (b => !b.enabled || !b.go.activeInHierarchy)) break;
			}
		}

		// ---- levels ----

		internal static void RequestLoad (string level) { levelToLoad = level; }
		/// <summary>
		/// An index outside Levels becomes its own number as a level name, for example 7 gives "7".
		/// Unity reports such a level as not found and does not load it.
		/// </summary>
		internal static string LevelName (int index) { return index >= 0 && index < Levels.Count ? Levels [index] : index.ToString (); }

		/// <summary>Loads a level now: every object not kept by DontDestroyOnLoad goes, then the level's scene file is loaded.</summary>
		public static void LoadLevel (string level)
		{
			foreach (GameObject g in Roots ().ToArray ())
				if (!kept.Contains (g)) DestroyNow (g);
			LoadScene (ScenesFolder == null ? null : System.IO.Path.Combine (ScenesFolder, level + ".json"), level);
		}

		/// <summary>Loads a scene file (or an empty level when the file is not there) and wakes its objects.</summary>
		public static void LoadScene (string path, string level)
		{
			// A level not yet listed is appended, so its index follows the order of first loads.
			// In Unity each level's index is fixed by the build settings.
			if (!Levels.Contains (level)) Levels.Add (level);
			Application.loadedLevelName = level;
			if (path != null && System.IO.File.Exists (path)) {
				GameObject[] made = SceneFile.Load (System.IO.File.ReadAllText (path));
				foreach (GameObject g in made) Activated (g);
			} else Debug.Log ("Level " + level + " has no scene file; it is empty.");
			if (LevelLoaded != null) LevelLoaded (level);
		}
	}
}
