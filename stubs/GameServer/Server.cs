// Stand-in for the game's corpse and switch web server (addcorpse.php, getcorpses.php, addevent.php,
// getevents.php, analytics.php): a plain HTTP server on a loopback port that keeps what it is sent in
// memory and answers in the forms the game parses. The game reaches it through http_proxy, so requests
// come with absolute URIs (GET http://host/path/page.php?query HTTP/1.1); they are routed by the page's
// file name. Usage: GameServer PORT [PRIVATE_KEY]   (port 0 picks a free one; the key defaults to the
// game's own, and an add whose hash is not the SHA1 of its fields and the key is refused).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		readonly TcpListener listener;
		readonly string privateKey;
		readonly List<string[]> corpses = new List<string[]>();
		readonly Dictionary<string, string[]> events = new Dictionary<string, string[]>();
		/// <summary>Every request target received, in order.</summary>
		public readonly List<string> requests = new List<string>();

		public Server(int port, string privateKey = "YOUR_PRIVATE_KEY")
		{
			this.privateKey = privateKey;
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public static void Main(string[] args)
		{
			Server server = new Server(int.Parse(args[0]), args.Length > 1 ? args[1] : "YOUR_PRIVATE_KEY");
			server.Start();
			Console.WriteLine("Game server stand-in on 127.0.0.1:" + server.Port + " (start the game with http_proxy=http://127.0.0.1:" + server.Port + ")");
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>Listens and serves each connection in the background until Stop.</summary>
		public void Start()
		{
			listener.Start();
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						TcpClient client = listener.AcceptTcpClient();
						new Thread(() => Serve(client)) { IsBackground = true }.Start();
					}
				}
				catch (SocketException) { }
				catch (ObjectDisposedException) { }
				catch (InvalidOperationException) { }
			}) { IsBackground = true }.Start();
		}

		public void Stop() { listener.Stop(); }

		/// <summary>One request per connection: reads the request line and headers, answers, closes.</summary>
		void Serve(TcpClient client)
		{
			try
			{
				using (client)
				using (NetworkStream stream = client.GetStream())
				{
					StreamReader reader = new StreamReader(stream, Encoding.ASCII);
					string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
					while (!string.IsNullOrEmpty(reader.ReadLine())) { }
					int status = 200;
					string body;
					try
					{
						if (requestLine.Length != 3 || requestLine[0] != "GET") throw new HttpStatusException(405, "Only GET is served");
						body = Answer(requestLine[1]);
					}
					catch (HttpStatusException e) { status = e.status; body = e.Message; }
					byte[] content = Encoding.UTF8.GetBytes(body);
					string head = "HTTP/1.1 " + status + " " + (HttpStatusCode)status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
					stream.Write(Encoding.ASCII.GetBytes(head));
					stream.Write(content);
				}
			}
			catch (IOException e) { Console.WriteLine("Connection dropped: " + e.Message); }
		}

		/// <summary>The reply to a request target (absolute URI or path, with its query).</summary>
		public string Answer(string target)
		{
			lock (requests)
			{
				requests.Add(target);
				Console.WriteLine("GET " + target);
				int q = target.IndexOf('?');
				string path = q < 0 ? target : target.Substring(0, q);
				Dictionary<string, string> query = Query(q < 0 ? "" : target.Substring(q + 1));
				StringBuilder reply = new StringBuilder();
				switch (path.Substring(path.LastIndexOf('/') + 1))
				{
					case "addcorpse.php":
						Check(query, "x", "y", "msg", "name");
						corpses.Add(new string[] { query["x"], query["y"], query["msg"], query["name"] });
						return "Added";
					case "getcorpses.php":
						foreach (string[] corpse in corpses) reply.Append(string.Join("\t", corpse)).Append('\n');
						return reply.ToString();
					case "addevent.php":
						Check(query, "switch", "switched", "name");
						events[query["switch"]] = new string[] { query["switch"], query["switched"], query["name"] };
						return "Added";
					case "getevents.php":
						foreach (string[] e in events.Values) reply.Append(string.Join("\t", e)).Append('\n');
						return reply.ToString();
					case "analytics.php":
						return "Logged";
				}
				throw new HttpStatusException(404, "Not found");
			}
		}

		/// <summary>Refuses an add with a missing field or a hash that is not the SHA1 of the fields,
		/// in order, and the private key.</summary>
		void Check(Dictionary<string, string> query, params string[] fields)
		{
			StringBuilder signed = new StringBuilder();
			foreach (string field in fields)
			{
				if (!query.ContainsKey(field)) throw new HttpStatusException(400, "Missing " + field);
				signed.Append(query[field]);
			}
			byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(signed + privateKey));
			string sent;
			if (!query.TryGetValue("hash", out sent) || sent != Convert.ToHexString(hash).ToLowerInvariant()) throw new HttpStatusException(403, "Bad hash");
		}

		static Dictionary<string, string> Query(string query)
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int equals = pair.IndexOf('=');
				if (equals > 0) values[WebUtility.UrlDecode(pair.Substring(0, equals))] = WebUtility.UrlDecode(pair.Substring(equals + 1));
			}
			return values;
		}

		class HttpStatusException : Exception
		{
			public readonly int status;
			public HttpStatusException(int status, string message) : base(message) { this.status = status; }
		}
	}
}
