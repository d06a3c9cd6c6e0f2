// Runs the stand-in of the game's server alone: `GameServer [port]` (default 8080), until killed.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			using (var server = new Server(port) { Log = Console.Out })
			{
				server.Start();
				Console.WriteLine(server.Url);
				var stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				stop.WaitOne();
			}
		}
	}
}
