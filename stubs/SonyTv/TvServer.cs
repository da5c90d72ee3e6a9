// Stand-in for a Sony Bravia TV's appControl service (the TV is a device that can't be had here).
// POST /sony/appControl on 127.0.0.1, the pre-shared key in X-Auth-PSK (a wrong one gets HTTP 403),
// JSON-RPC getApplicationList, setActiveApp and terminateApps over the app list of a JSON file.
// Every reply carries the request's id; it prints each request and the app now active.
// Usage: SonyTv PORT PRESHAREDKEY APPLISTFILE
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace SonyTvStandIn
{
	public class TvServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly string psk;
		private readonly JsonElement apps;

		public string ActiveApp { get; private set; }

		public TvServer(ushort port, string psk, string appListFile)
		{
			this.psk = psk;
			this.apps = JsonDocument.Parse(File.ReadAllText(appListFile)).RootElement;
			this.listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			this.listener.Start();
			new Thread(this.Serve) { IsBackground = true }.Start();
		}

		public static void Main(string[] args)
		{
			using (new TvServer(ushort.Parse(args[0]), args[1], args[2]))
			{
				Console.WriteLine("Sony TV stand-in listening on 127.0.0.1:{0}", args[0]);
				Thread.Sleep(Timeout.Infinite);
			}
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = this.listener.GetContext();
				}
				catch (Exception)
				{
					return; // the listener is closed
				}
				this.Answer(context);
			}
		}

		private void Answer(HttpListenerContext context)
		{
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			Console.WriteLine("Request: {0}", body);
			if (context.Request.Url.AbsolutePath != "/sony/appControl")
			{
				context.Response.StatusCode = 404;
			}
			else if (context.Request.Headers["X-Auth-PSK"] != this.psk)
			{
				context.Response.StatusCode = 403;
			}
			else
			{
				byte[] reply = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(this.Call(JsonDocument.Parse(body).RootElement)));
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(reply, 0, reply.Length);
			}
			context.Response.Close();
		}

		private object Call(JsonElement request)
		{
			int id = request.GetProperty("id").GetInt32();
			switch (request.GetProperty("method").GetString())
			{
				case "getApplicationList":
					return new { result = new[] { this.apps }, id };
				case "setActiveApp":
					string uri = request.GetProperty("params")[0].GetProperty("uri").GetString();
					if (!this.apps.EnumerateArray().Any(app => app.GetProperty("uri").GetString() == uri))
					{
						return new { error = new object[] { 3, "No app with uri " + uri }, id };
					}
					this.Activate(uri);
					return new { result = new object[0], id };
				case "terminateApps":
					this.Activate(null);
					return new { result = new object[0], id };
			}
			return new { error = new object[] { 12, "No such method" }, id };
		}

		private void Activate(string uri)
		{
			this.ActiveApp = uri;
			Console.WriteLine("Active app: {0}", uri ?? "none");
		}

		public void Dispose()
		{
			this.listener.Close();
		}
	}
}
