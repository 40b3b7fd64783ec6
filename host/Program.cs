// The start: dotnet run --project host. Reads typed commands from standard input, one a line.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			GameHost host = GameHost.Start();
			host.Wait(0.1f);
			string line;
			while (!host.Finished && (line = Console.ReadLine()) != null) host.Execute(line);
			host.Stop();
			return 0;
		}
	}
}
