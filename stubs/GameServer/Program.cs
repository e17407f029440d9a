// Stand-in for the Hex4 game server (Pitaya): the program. `dotnet run --project stubs/GameServer [url]`
// serves on http://localhost:5080/pitaya/ (or url) and keeps its data in $HEX4_SERVER_DATA, else
// <temp>/hex4-server-data. It runs until Ctrl+C or SIGTERM (stdin is not read); what it keeps is saved
// after each request.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Pitaya.Server
{
	public static class Program
	{
		private const string DEFAULT_URL = "http://localhost:5080/pitaya/";

		public static void Main(string[] args)
		{
			string url = args.Length > 0 ? args[0] : DEFAULT_URL;
			string dataFolder = Environment.GetEnvironmentVariable("HEX4_SERVER_DATA");
			if (string.IsNullOrEmpty(dataFolder))
			{
				dataFolder = Path.Combine(Path.GetTempPath(), "hex4-server-data");
			}

			var server = new GameServer(dataFolder);
			server.Start(url);
			Console.WriteLine("GAME SERVER : listening on " + url + ", data in " + dataFolder);

			// Ctrl+C (SIGINT) or SIGTERM stops it
			var stopSignal = new ManualResetEvent(false);
			Action<PosixSignalContext> stop = context =>
			{
				context.Cancel = true;
				stopSignal.Set();
			};
			using (PosixSignalRegistration.Create(PosixSignal.SIGINT, stop))
			using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop))
			{
				stopSignal.WaitOne();
			}
			server.Stop();
			Console.WriteLine("GAME SERVER : stopped");
		}
	}
}
