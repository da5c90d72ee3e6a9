// The TV stand-in, in-process on a free port of 127.0.0.1, with its sample app list.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SonyTvStandIn;

namespace SonyTvAppLauncher.Tests
{
	public sealed class StandInTv : IDisposable
	{
		/// <summary>
		/// This is the pre-shared key given to TvServer. Any other key, such as "wrong", gets HTTP
		/// 403.
		/// </summary>
		public const string Key = "1234";

		// Two uris of the sample app list, apps.json.
		public const string Music = "com.example.tv.music/.MainActivity";
		public const string Browser = "com.example.tv.browser/.MainActivity";

		public readonly ushort Port;
		public readonly TvServer Tv;

		public StandInTv()
		{
			this.Port = FreePort();
			// apps.json is read from the test output directory.
			this.Tv = new TvServer(this.Port, Key, Path.Combine(AppContext.BaseDirectory, "apps.json"));
		}

		// A port of 127.0.0.1 where nothing listens.
		public static ushort FreePort()
		{
			// Port 0 makes the system pick a free port. After Stop nothing listens, though
			// something else may take the port before it is used.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			ushort port = (ushort)((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose()
		{
			this.Tv.Dispose();
		}
	}
}
