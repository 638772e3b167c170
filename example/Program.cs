// Starts the Player: dotnet run --project example -- [--data DIR] [--server URL] [--screen WxH] [--lang LANG] SCENE.json [SCRIPT]
using System;
using System.IO;

static class Program
{
	static int Main (string[] args)
	{
		string data = null, server = null, lang = "English", scene = null, script = null;
		int width = 800, height = 1280;
		for (int i = 0; i < args.Length; i++) {
			switch (args [i]) {
			case "--data": data = args [++i]; break;
			case "--server": server = args [++i]; break;
			case "--lang": lang = args [++i]; break;
			case "--screen":
				string[] wh = args [++i].Split ('x');
				width = int.Parse (wh [0]);
				height = int.Parse (wh [1]);
				break;
			default:
				if (scene == null) scene = args [i]; else script = args [i];
				break;
			}
		}
		if (scene == null) {
			Console.Error.WriteLine ("usage: Player [--data DIR] [--server URL] [--screen WxH] [--lang LANG] SCENE.json [SCRIPT]");
			return 2;
		}
		Player player = new Player (scene, data, server, width, height, lang);
		TextReader input = script != null ? new StreamReader (script) : Console.In;
		string line;
		while (!player.Quit && (line = input.ReadLine ()) != null) {
			string answer = player.Execute (line);
			if (answer != "") Console.WriteLine (answer);
		}
		return 0;
	}
}
