// Stand-in for the game's server: its HTTP side, a tiny HTTP/1.1 server the client uses as proxy for every http:// address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public sealed class HttpFront : IDisposable
	{
		private readonly ServerState state;
		private readonly TcpListener listener;

		public HttpFront(ServerState state, int port)
		{
			this.state = state;
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port { get; private set; }

		public void Start()
		{
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(() =>
			{
				while (true)
				{
					TcpClient c;
					try { c = listener.AcceptTcpClient(); }
					catch { return; }
					ThreadPool.QueueUserWorkItem(_ => Serve(c));
				}
			}) { IsBackground = true, Name = "game-http" }.Start();
		}

		private void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					client.ReceiveTimeout = 10000;
					var stream = client.GetStream();
					string requestLine = ReadLine(stream);
					if (string.IsNullOrEmpty(requestLine)) return;
					var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					for (string line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream))
					{
						int colon = line.IndexOf(':');
						if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
					}
					string[] parts = requestLine.Split(' ');
					string method = parts[0].ToUpperInvariant();
					string target = parts.Length > 1 ? parts[1] : "/";
					if (headers.TryGetValue("Expect", out var expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
						Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
					byte[] body = ReadBody(stream, headers);

					string path = target;
					if (Uri.TryCreate(target, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http")) path = uri.AbsolutePath;
					int q = path.IndexOf('?');
					if (q >= 0) path = path.Substring(0, q);

					var (status, type, content) = Answer(method, path, body);
					state.Log("http " + method + " " + target + " -> " + status);
					string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Error") + "\r\n" +
						"Content-Type: " + type + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
					Write(stream, head);
					if (method != "HEAD") stream.Write(content, 0, content.Length);
					stream.Flush();
				}
				catch (Exception e)
				{
					state.Log("http error: " + e.Message);
				}
			}
		}

		/// <summary>Picks the answer by the request path only; the host name does not matter.</summary>
		private (int, string, byte[]) Answer(string method, string path, byte[] body)
		{
			if (path.EndsWith("/feedback.php") && method == "POST")
			{
				var form = ParseForm(Encoding.UTF8.GetString(body));
				state.AddFeedback(form);
				return (200, "text/plain", Encoding.UTF8.GetBytes("ok"));
			}
			if (method != "GET" && method != "HEAD") return (404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			switch (path)
			{
				case "/servers1_2":
					// Menu.Start reads "...=PORT\n...=A.B.C.D" (no trailing newline), or the word "TechWork".
					string list = state.TechWork ? "TechWork" : "port=" + state.TcpPort + "\nip=127.0.0.1";
					return (200, "text/plain", Encoding.UTF8.GetBytes(list));
				case "/static/localization1_2.csv":
					return FileAnswer("localization.csv", "text/csv; charset=utf-8");
				case "/static/design_document_data1_2.json":
					return FileAnswer("design_document.json", "application/json");
				case "/static/news.json":
					return FileAnswer("news.json", "application/json");
			}
			return (404, "text/plain", Encoding.UTF8.GetBytes("not found"));
		}

		private (int, string, byte[]) FileAnswer(string name, string type)
		{
			// Read at request time, so files written after the start are served too.
			string file = Path.Combine(state.Data.DataDir, name);
			if (!File.Exists(file)) return (404, "text/plain", Encoding.UTF8.GetBytes("missing " + name));
			return (200, type, File.ReadAllBytes(file));
		}

		private static Dictionary<string, string> ParseForm(string text)
		{
			var form = new Dictionary<string, string>();
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
			}
			return form;
		}

		private static byte[] ReadBody(Stream stream, Dictionary<string, string> headers)
		{
			if (headers.TryGetValue("Content-Length", out var len) && int.TryParse(len, out int n))
				return ReadExact(stream, n);
			if (headers.TryGetValue("Transfer-Encoding", out var te) && te.Contains("chunked", StringComparison.OrdinalIgnoreCase))
			{
				var all = new MemoryStream();
				while (true)
				{
					string sizeLine = ReadLine(stream) ?? "0";
					int semi = sizeLine.IndexOf(';');
					int size = Convert.ToInt32((semi >= 0 ? sizeLine.Substring(0, semi) : sizeLine).Trim(), 16);
					if (size == 0)
					{
						while (!string.IsNullOrEmpty(ReadLine(stream))) { }
						break;
					}
					all.Write(ReadExact(stream, size));
					ReadLine(stream);
				}
				return all.ToArray();
			}
			return Array.Empty<byte>();
		}

		private static byte[] ReadExact(Stream stream, int n)
		{
			var buf = new byte[n];
			int got = 0;
			while (got < n)
			{
				int r = stream.Read(buf, got, n - got);
				if (r <= 0) break;
				got += r;
			}
			return buf;
		}

		private static string ReadLine(Stream stream)
		{
			var sb = new StringBuilder();
			while (true)
			{
				int b = stream.ReadByte();
				if (b < 0) return sb.Length == 0 ? null : sb.ToString();
				if (b == '\n') break;
				if (b != '\r') sb.Append((char)b);
			}
			return sb.ToString();
		}

		private static void Write(Stream s, string text)
		{
			byte[] b = Encoding.ASCII.GetBytes(text);
			s.Write(b, 0, b.Length);
		}

		public void Dispose()
		{
			try { listener.Stop(); } catch { }
		}
	}
}
