// Runs the Player in-process on scenes written by a test, with a fresh data folder and, if asked,
// the stand-in server on a free port; returns what the Player prints.
using System;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public sealed class Harness : IDisposable
{
	public readonly string Root = Path.Combine (Path.GetTempPath (), "harness-" + Guid.NewGuid ().ToString ("N"));
	public string DataDir { get { return Path.Combine (Root, "data"); } }
	public string ScenesDir { get { return Path.Combine (Root, "scenes"); } }
	public string ServerDir { get { return Path.Combine (Root, "server"); } }
	public Player Player { get; private set; }
	StandInServer server;
	string serverUrl;

	/// <summary>The first scene is the one loaded, as level "Test"; the others are levels for LoadLevel.</summary>
	public Harness (string sceneJson, params (string level, string json)[] otherScenes)
	{
		Directory.CreateDirectory (DataDir);
		Directory.CreateDirectory (ScenesDir);
		Directory.CreateDirectory (Path.Combine (ServerDir, "files"));
		File.WriteAllText (Path.Combine (ScenesDir, "Test.json"), sceneJson);
		foreach (var s in otherScenes) File.WriteAllText (Path.Combine (ScenesDir, s.level + ".json"), s.json);
	}

	public Harness WithServer ()
	{
		server = new StandInServer (StandInServer.FreePort (), ServerDir);
		server.Start ();
		serverUrl = server.Url;
		return this;
	}

	/// <summary>Writes a file into the server's data folder (path relative to it, e.g. "files/page.json").</summary>
	public void ServerFile (string path, string content) { ServerFile (path, Encoding.UTF8.GetBytes (content)); }
	public void ServerFile (string path, byte[] content)
	{
		string p = Path.Combine (ServerDir, path);
		Directory.CreateDirectory (Path.GetDirectoryName (p));
		File.WriteAllBytes (p, content);
	}

	/// <summary>Loads the scene; returns what its loading printed.</summary>
	public string Load (string lang = "English", int width = 800, int height = 1280)
	{
		Environment.SetEnvironmentVariable ("WWW_SERVER", serverUrl ?? "http://127.0.0.1:9/");
		return Capture (() => Player = new Player (Path.Combine (ScenesDir, "Test.json"), DataDir, serverUrl, width, height, lang));
	}

	/// <summary>Runs Player commands; returns the log lines and answers they printed.</summary>
	public string Run (params string[] commands)
	{
		if (Player == null) Load ();
		return Capture (() => {
			foreach (string c in commands) {
				string answer = Player.Execute (c);
				if (answer != "") Console.WriteLine (answer);
			}
		});
	}

	static string Capture (Action a)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter ();
		Console.SetOut (w);
		try { a (); } finally { Console.SetOut (old); }
		return w.ToString ();
	}

	public void Dispose ()
	{
		if (server != null) server.Dispose ();
		Environment.SetEnvironmentVariable ("WWW_SERVER", null);
		try { Directory.Delete (Root, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
	}
}
