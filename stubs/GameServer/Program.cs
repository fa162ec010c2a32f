// Stand-in for the game's server: console start (--http PORT --tcp PORT --data DIR).
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int http = 8080, tcp = 30005;
			string data = "data";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--http": http = int.Parse(args[i + 1]); break;
					case "--tcp": tcp = int.Parse(args[i + 1]); break;
					case "--data": data = args[i + 1]; break;
					default: Console.Error.WriteLine("usage: GameServer [--http PORT] [--tcp PORT] [--data DIR]"); return 2;
				}
			}
			using (var host = new GameServerHost(data, http, tcp))
			{
				host.Start();
				Console.WriteLine("Game server stand-in: http proxy 127.0.0.1:" + host.HttpPort + ", game tcp 127.0.0.1:" + host.TcpPort + ", data " + data);
				var done = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
				using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); }))
					done.WaitOne();
				Console.WriteLine("Game server stand-in stopped");
			}
			return 0;
		}
	}
}
