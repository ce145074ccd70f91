/*
 * Starts the test server as a separate dotnet process, on a free loopback port, and blocks until
 * it answers. Tests then build API clients or signed-in agents against it. Disposing kills the
 * process, so each new instance starts again from the data file. The assembly attribute runs tests
 * one at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using PodcastDiscovery;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Runs the server stand-in from stubs/DiscoveryServer on a free 127.0.0.1 port, with fresh data.
	/// </summary>
	internal sealed class DiscoveryServer : IDisposable
	{
		public static readonly ILog Log = LogManager.GetLogger(typeof(DiscoveryServer));
		private readonly Process _process;

		public string Site { get; }

		public DiscoveryServer(int tokenLifetimeSeconds = 3600)
		{
			// Port 0 makes the system choose a free port, which is read back and then released so
			// the server can bind it.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Site = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
			listener.Stop();

			var root = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(root, "stubs")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			var server = Path.Combine(root, "stubs/DiscoveryServer/bin/Debug/net10.0/DiscoveryServer.dll");
			var start = new ProcessStartInfo("dotnet", $"\"{server}\" --urls {Site} --TokenLifetimeSeconds={tokenLifetimeSeconds}") { UseShellExecute = false };
			start.EnvironmentVariables["Logging__LogLevel__Default"] = "Warning";
			_process = Process.Start(start);

			// Polls every 200 ms with the picklist route, which needs no token. After 100 failed
			// tries, about 20 seconds, the filter no longer catches the WebException, and it
			// reaches the test.
			for (var tries = 0; ; tries++)
			{
				try
				{
					using (var client = new WebClient())
						client.DownloadString(Site + "picklist/titles");
					return;
				}
				catch (WebException) when (tries < 100)
				{
					Thread.Sleep(200);
				}
			}
		}

		public ClsWebApiClient Client(string username = "agent1", string password = "secret1", ILog log = null) =>
			new ClsWebApiClient(log ?? Log, username, password, Site + "discovery-api/");

		public async Task<ClsCreative> Agent(string username = "agent1", string password = "secret1")
		{
			var creative = new ClsCreative(Client(username, password), Log);
			Assert.True(await creative.StartSession());
			return creative;
		}

		public void Dispose()
		{
			_process.Kill();
			_process.WaitForExit();
		}
	}
}
