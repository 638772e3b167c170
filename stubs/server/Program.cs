// Stands in for the remote servers the scripts call: runs StandInServer from the command line.
// Usage: Server --port PORT --data DIR   (prints its URL on one line, then serves until killed)
using System;
using System.Threading;

internal static class Program
{
	static int Main(string[] args)
	{
		int port = 0;
		string data = ".";
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--port" && i + 1 < args.Length)
				port = int.Parse(args[++i]);
			else if (args[i] == "--data" && i + 1 < args.Length)
				data = args[++i];
			else {
				Console.Error.WriteLine("usage: Server --port PORT --data DIR");
				return 2;
			}
		}
		if (port == 0)
			port = StandInServer.FreePort();
		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		using (StandInServer server = new StandInServer(port, data)) {
			server.Start();
			Console.WriteLine(server.Url);
			Console.Out.Flush();
			stop.WaitOne();
		}
		return 0;
	}
}
