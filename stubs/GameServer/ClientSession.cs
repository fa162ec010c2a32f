// Stand-in for the game's server: one client's TCP link (zero-terminated UTF-8 JSON both ways).
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed class ClientSession
	{
		private static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private readonly ServerState state;
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private readonly object writeLock = new object();

		public Account Account;
		/// <summary>The match this client is in (pre-battle selection or battle), and its side 0/1.</summary>
		public Room Room;
		public int Side;
		public bool Searching;
		/// <summary>A pending duel invite to this client, from another session.</summary>
		public ClientSession InviteFrom;
		public DateTime InviteUntil;

		public ClientSession(ServerState state, TcpClient client)
		{
			this.state = state;
			this.client = client;
			// A client that stops reading must not hold the shared lock for long: its writes time out and it is dropped.
			client.SendTimeout = 5000;
			client.NoDelay = true;
			stream = client.GetStream();
			lock (state.Sync) state.Sessions.Add(this);
		}

		public string Name => Account?.Login ?? "-";

		public void Run()
		{
			var bytes = new List<byte>();
			var buffer = new byte[4096];
			try
			{
				while (true)
				{
					int n = stream.Read(buffer, 0, buffer.Length);
					if (n <= 0) break;
					for (int i = 0; i < n; i++)
					{
						if (buffer[i] != 0)
						{
							bytes.Add(buffer[i]);
							continue;
						}
						string text = Encoding.UTF8.GetString(bytes.ToArray());
						bytes.Clear();
						Handle(text);
					}
				}
			}
			catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is SocketException)
			{
			}
			lock (state.Sync) state.Disconnected(this);
			Close();
		}

		private void Handle(string text)
		{
			JsonObject msg;
			try { msg = JsonNode.Parse(text) as JsonObject; }
			catch (JsonException) { msg = null; }
			lock (state.Sync)
			{
				// Passwords stay out of the log, as in the client.
				bool secret = text.Contains("password_or_token");
				state.Received.Add(Name + ": " + (secret ? "{\"_op\":\"" + (string)msg?["_op"] + "\"}" : text));
				if (state.Received.Count > 2000) state.Received.RemoveAt(0);
				state.Log("<- " + Name + ": " + (secret ? (string)msg?["_op"] : text));
				if (msg == null)
				{
					Send(ServerState.Msg("error", 400));
					return;
				}
				try
				{
					state.Handle(this, msg);
				}
				catch (Exception e)
				{
					Console.WriteLine("[server] error handling " + text + ": " + e);
					Send(ServerState.Msg((string)msg["_op"] ?? "error", 500));
				}
			}
		}

		public void Send(JsonObject message)
		{
			string text = message.ToJsonString(JsonOut);
			byte[] data = Encoding.UTF8.GetBytes(text + "\0");
			lock (writeLock)
			{
				try
				{
					stream.Write(data, 0, data.Length);
				}
				catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is SocketException)
				{
					Close();
					return;
				}
			}
			string op = (string)message["_op"];
			if (op != "frame") state.Log("-> " + Name + ": " + (text.Length > 300 ? text.Substring(0, 300) + "..." : text));
		}

		public void Close()
		{
			try { client.Close(); } catch { }
		}
	}
}
