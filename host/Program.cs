// The start: `dotnet run --project host -- [--data DIR] [--platform NAME] [--seed N]`, then typed
// commands on standard input, one a line.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class EntryPoint
	{
		public static int Main(string[] args)
		{
			string data = Path.Combine(Environment.CurrentDirectory, "data");
			RuntimePlatform platform = RuntimePlatform.Android;
			int seed = 0;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--data": data = args[i + 1]; break;
					case "--platform": platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true); break;
					case "--seed": seed = int.Parse(args[i + 1]); break;
					default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
				}
			}
			var session = new Session(data, platform, seed);
			string line;
			while (!session.Ended && (line = Console.ReadLine()) != null)
			{
				try { session.Run(line); }
				catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			}
			Server.BackendServer.Stop();
			return 0;
		}
	}
}
