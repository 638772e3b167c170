// Stand-in for the Facebook SDK for Unity (the global FB class and the namespace Facebook): there is
// no Facebook here. It keeps the SDK's state, initialized and signed in (the sign-in is accepted, as
// a user would, and kept in the data folder like the SDK keeps its session), and writes each post
// the app makes to fb-posts.txt in persistentDataPath.
using System.IO;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate ();
	public delegate void FacebookDelegate (FBResult result);

	public class FBResult
	{
		public string Text { get; private set; }
		public string Error { get; private set; }
		internal FBResult (string text, string error)
		{
			Text = text;
			Error = error;
		}
	}
}

public static class FB
{
	// the device the SDK was initialized on: a new data folder is a new install
	static string initializedIn;

	static string Session { get { return Path.Combine (Application.persistentDataPath, "fb-session.txt"); } }
	static string Posts { get { return Path.Combine (Application.persistentDataPath, "fb-posts.txt"); } }

	public static bool IsInitialized { get { return initializedIn == Application.persistentDataPath; } }
	public static bool IsLoggedIn { get { return IsInitialized && File.Exists (Session); } }

	public static void Init (Facebook.InitDelegate onInitComplete)
	{
		initializedIn = Application.persistentDataPath;
		Debug.Log ("[FB.Init] " + (IsLoggedIn ? "signed in" : "not signed in"));
		if (onInitComplete != null) onInitComplete ();
	}

	/// <summary>Signs in with the asked permissions (the user accepts them).</summary>
	public static void Login (string scope = "", Facebook.FacebookDelegate callback = null)
	{
		if (!IsInitialized) {
			if (callback != null) callback (new Facebook.FBResult (null, "FB.Init() has not been called"));
			return;
		}
		Directory.CreateDirectory (Application.persistentDataPath);
		File.WriteAllText (Session, "scope=" + scope + "\n");
		Debug.Log ("[FB.Login] " + scope);
		if (callback != null) callback (new Facebook.FBResult ("{\"is_logged_in\":true}", null));
	}

	/// <summary>A post on the signed-in user's wall: appended to fb-posts.txt; the answer is the post's id.</summary>
	public static void Feed (string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", Facebook.FacebookDelegate callback = null)
	{
		string error = !IsInitialized ? "FB.Init() has not been called" : !IsLoggedIn ? "not signed in" : string.IsNullOrEmpty (link) ? "a post needs a link" : null;
		if (error != null) {
			Debug.Log ("[FB.Feed] refused: " + error);
			if (callback != null) callback (new Facebook.FBResult (null, error));
			return;
		}
		string post = "link=" + link + " name=" + linkName + " caption=" + linkCaption + " description=" + linkDescription + " picture=" + picture;
		File.AppendAllText (Posts, post + "\n");
		int id = File.ReadAllLines (Posts).Length;
		Debug.Log ("[FB.Feed] " + post);
		if (callback != null) callback (new Facebook.FBResult ("{\"id\":\"post_" + id + "\"}", null));
	}
}
