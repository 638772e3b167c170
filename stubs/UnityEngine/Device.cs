// Stand-in for the device side of UnityEngine: the Java bridge (AndroidJavaClass, AndroidJavaObject)
// and Handheld's full-screen movie player. There is no Android here: the bridge knows the few
// Java classes and calls the scripts make (the activity, the public pictures path plug-in, the
// media scanner, the project's own activities) and logs what the device would do; a call it does
// not know throws, as a missing Java method does.
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException (string message) : base (message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		/// <summary>What the Java object stands for, when it is a value (a file's path).</summary>
		internal readonly string value;

		internal AndroidJavaObject (string className, string value)
		{
			this.className = className;
			this.value = value;
		}

		public override string ToString () { return value ?? className; }

		public T Call<T> (string methodName, params object[] args)
		{
			if (className == "android.app.Activity" && methodName == "getApplicationContext")
				return Answer<T> (new AndroidJavaObject ("android.content.Context", null));
			throw NoSuchMethod (methodName);
		}

		internal static T Answer<T> (object o)
		{
			if (!(o is T)) throw new AndroidJavaException ("java.lang.ClassCastException: " + (o == null ? "null" : o.GetType ().Name) + " is not " + typeof (T).Name);
			return (T)o;
		}

		internal Exception NoSuchMethod (string name) { return new AndroidJavaException ("java.lang.NoSuchMethodError: no method " + name + " in " + className); }

		public void Dispose () { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className, null) { }

		public T GetStatic<T> (string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return Answer<T> (new AndroidJavaObject ("android.app.Activity", null));
			throw new AndroidJavaException ("java.lang.NoSuchFieldError: no field " + fieldName + " in " + className);
		}

		public T CallStatic<T> (string methodName, params object[] args)
		{
			if (className == "android.os.Environment" && methodName == "getExternalStorageDirectory")
				return Answer<T> (new AndroidJavaObject ("java.io.File", Application.persistentDataPath));
			if (methodName == "getPathPublicExternal") {
				// the path plug-in: the public Pictures folder, with its separator at the end
				string pictures = Path.Combine (Application.persistentDataPath, "Pictures");
				Directory.CreateDirectory (pictures);
				return Answer<T> (pictures + "/");
			}
			throw NoSuchMethod (methodName);
		}

		public void CallStatic (string methodName, params object[] args)
		{
			if (className == "android.media.MediaScannerConnection" && methodName == "scanFile") {
				string[] paths = args.Length > 1 ? args [1] as string[] : null;
				if (paths == null) throw new AndroidJavaException ("java.lang.NullPointerException: scanFile without paths");
				foreach (string p in paths) Debug.Log ("[MediaScanner] scanFile " + p + (File.Exists (p) ? "" : " (no such file)"));
				return;
			}
			if (methodName == "launchActivity") {
				if (args.Length != 1 || !(args [0] is AndroidJavaObject)) throw NoSuchMethod (methodName);
				Debug.Log ("[Android] " + className + ".launchActivity(" + args [0] + ")");
				return;
			}
			throw NoSuchMethod (methodName);
		}
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	/// <summary>The device's full-screen movie player: logs the file it would play and says whether it is there.</summary>
	public static class Handheld
	{
		public static bool PlayFullScreenMovie (string path) { return PlayFullScreenMovie (path, Color.black, FullScreenMovieControlMode.Full); }
		public static bool PlayFullScreenMovie (string path, Color bgColor) { return PlayFullScreenMovie (path, bgColor, FullScreenMovieControlMode.Full); }
		public static bool PlayFullScreenMovie (string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			string file = path ?? "";
			if (file.StartsWith ("file://")) file = file.Substring (7);
			else if (!Path.IsPathRooted (file) && !file.Contains ("://")) file = Path.Combine (Application.streamingAssetsPath, file);
			bool there = File.Exists (file) || file.Contains ("://");
			Debug.Log ("[Handheld.PlayFullScreenMovie] " + path + (there ? "" : " (no such file)"));
			return there;
		}
	}
}
