// Start of the content server stand-in: dotnet run --project stubs/ContentServer -- --port 8800 [--content DIR]
using System;
using System.Threading;

namespace ContentServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8800;
			string content = Server.DefaultContentDir;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
					port = int.Parse(args[i + 1]);
				else if (args[i] == "--content")
					content = args[i + 1];
			}
			var server = new Server(content);
			Console.WriteLine("content server: " + server.Start(port) + " (content " + content + ")");
			// Runs until killed; with stdin closed, ReadLine returns null and the thread just waits.
			while (Console.ReadLine() != null) { }
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
