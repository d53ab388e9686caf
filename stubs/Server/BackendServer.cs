// Stand-in for the game's backend: a small HTTP server on 127.0.0.1 that answers the game's requests
// by their form fields and keeps what it is sent. Each kind of request is a handler registered by name;
// the requests that WWW sends here from outside hosts get a blank picture for a profile picture, else not found.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Server
{
	public static class BackendServer
	{
		static HttpListener listener;
		static Thread thread;

		/// <summary>The address the game's backend setting points at while the server runs ("http://127.0.0.1:PORT/service").</summary>
		public static string Address { get; private set; }

		/// <summary>Handlers by the request's "action" or "op" field (else its path): form fields in, response text out.</summary>
		public static readonly Dictionary<string, Func<Dictionary<string, string>, string>> Handlers = new Dictionary<string, Func<Dictionary<string, string>, string>>();

		/// <summary>Every request received: its path and form fields (for the log and the tests).</summary>
		public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Received = new List<KeyValuePair<string, Dictionary<string, string>>>();

		/// <summary>A transparent picture of 1x1 pixel (PNG).</summary>
		static readonly byte[] BlankPicture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

		/// <summary>While set, every connection is dropped unanswered, as when the server can't be reached (set by the host).</summary>
		public static volatile bool Unreachable;

		public static string Start()
		{
			if (listener != null) return Address;
			int port = FreePort();
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Address = "http://127.0.0.1:" + port + "/service";
			thread = new Thread(Serve) { IsBackground = true, Name = "backend" };
			thread.Start();
			// each part of the server (saves, scores, mobs, ...) registers its handlers in a static Register()
			foreach (Type t in typeof(BackendServer).Assembly.GetTypes())
				if (t.Namespace == "Server" && t != typeof(BackendServer) && t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static) != null)
					t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
			return Address;
		}

		public static void Stop()
		{
			if (listener == null) return;
			try { listener.Stop(); listener.Close(); } catch (Exception) { }
			listener = null;
			Address = null;
		}

		static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		static void Serve()
		{
			HttpListener own = listener;
			while (own != null && own.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = own.GetContext(); } catch (Exception) { return; }
				if (Unreachable) { ctx.Response.Abort(); continue; }
				try { Answer(ctx); } catch (Exception e) { Console.Error.WriteLine("[backend] " + e.Message); }
			}
		}

		static void Answer(HttpListenerContext ctx)
		{
			string body;
			using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			Dictionary<string, string> fields = ParseForm(body);
			foreach (string key in ctx.Request.QueryString.AllKeys) if (key != null) fields[key] = ctx.Request.QueryString[key];
			string path = ctx.Request.Url.AbsolutePath.Trim('/');
			lock (Received) Received.Add(new KeyValuePair<string, Dictionary<string, string>>(path, fields));
			if (path.Contains("photos/profile/"))
			{
				// a player's profile picture (asked of an outside host, which WWW sends here): a blank one
				ctx.Response.ContentType = "image/png";
				ctx.Response.OutputStream.Write(BlankPicture, 0, BlankPicture.Length);
				ctx.Response.Close();
				return;
			}
			string name = fields.TryGetValue("action", out string a) ? a : fields.TryGetValue("op", out string op) ? op : path;
			Func<Dictionary<string, string>, string> handler;
			lock (Handlers) Handlers.TryGetValue(name, out handler);
			string text;
			if (handler == null) { ctx.Response.StatusCode = 404; text = "unknown request " + name; }
			else
			{
				lock (Handlers) text = handler(fields);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		static Dictionary<string, string> ParseForm(string body)
		{
			var d = new Dictionary<string, string>();
			if (string.IsNullOrEmpty(body) || body.StartsWith("--")) return d;
			foreach (string part in body.Split('&'))
			{
				int eq = part.IndexOf('=');
				if (eq < 0) continue;
				d[WebUtility.UrlDecode(part.Substring(0, eq))] = WebUtility.UrlDecode(part.Substring(eq + 1));
			}
			return d;
		}
	}
}
