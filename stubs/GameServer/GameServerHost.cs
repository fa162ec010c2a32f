// Stand-in for the game's server: joins the HTTP front, the TCP game protocol and the shared state.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public sealed class GameServerHost : IDisposable
	{
		private readonly int wantHttp, wantTcp;
		private TcpListener tcpListener;
		private HttpFront http;
		private Timer ticker;
		private volatile bool stopped;

		public GameServerHost(string dataDir, int httpPort = 0, int tcpPort = 0)
		{
			State = new ServerState(new GameData(Path.GetFullPath(dataDir)));
			wantHttp = httpPort;
			wantTcp = tcpPort;
		}

		public ServerState State { get; }
		public int HttpPort => http != null ? http.Port : 0;
		public int TcpPort { get; private set; }

		public void Start()
		{
			tcpListener = new TcpListener(IPAddress.Loopback, wantTcp);
			tcpListener.Start();
			TcpPort = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
			State.TcpPort = TcpPort;
			http = new HttpFront(State, wantHttp);
			http.Start();
			new Thread(AcceptLoop) { IsBackground = true, Name = "game-tcp" }.Start();
			ticker = new Timer(_ => State.Tick(), null, ServerState.TickMs, ServerState.TickMs);
		}

		private void AcceptLoop()
		{
			while (!stopped)
			{
				TcpClient client;
				try { client = tcpListener.AcceptTcpClient(); }
				catch { return; }
				var session = new ClientSession(State, client);
				new Thread(session.Run) { IsBackground = true, Name = "game-client" }.Start();
			}
		}

		public void Dispose()
		{
			stopped = true;
			ticker?.Dispose();
			try { tcpListener?.Stop(); } catch { }
			http?.Dispose();
			State.CloseAll();
		}
	}
}
