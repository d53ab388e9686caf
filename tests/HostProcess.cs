// Runs the start (the host program) as its own process, with typed commands on its input.
using System.Diagnostics;
using System.IO;

namespace Tests
{
	static class HostProcess
	{
		public static string Run(string dataFolder, params string[] commands)
		{
			return RunWithBackend(dataFolder, null, commands);
		}

		/// <summary>As Run, with the backend's files kept in backendData (BACKEND_DATA) when given.</summary>
		public static string RunWithBackend(string dataFolder, string backendData, params string[] commands)
		{
			return Output(Start(dataFolder, backendData), commands);
		}

		/// <summary>Starts the host on the data folder, with the backend's files in backendData (BACKEND_DATA)
		/// when given, and more arguments (--seed, --platform).</summary>
		public static Process Start(string dataFolder, string backendData, params string[] arguments)
		{
			return Process.Start(Info(dataFolder, backendData, arguments));
		}

		/// <summary>As Start, with the tests' start-up hook (StartupHook) run in the host before its Main.</summary>
		public static Process StartWithHook(string dataFolder, string backendData)
		{
			ProcessStartInfo info = Info(dataFolder, backendData, new string[0]);
			info.Environment["DOTNET_STARTUP_HOOKS"] = typeof(HostProcess).Assembly.Location;
			return Process.Start(info);
		}

		static ProcessStartInfo Info(string dataFolder, string backendData, string[] arguments)
		{
			var info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
			};
			info.ArgumentList.Add(typeof(Host.Session).Assembly.Location);
			info.ArgumentList.Add("--data");
			info.ArgumentList.Add(dataFolder);
			foreach (string a in arguments) info.ArgumentList.Add(a);
			if (backendData != null) info.Environment["BACKEND_DATA"] = backendData;
			return info;
		}

		/// <summary>Writes the commands to the started host, and reads what it printed until it ended.</summary>
		public static string Output(Process p, params string[] commands)
		{
			return Exchange(p, commands, false);
		}

		/// <summary>As Output, the host's log (standard error) instead.</summary>
		public static string Log(Process p, params string[] commands)
		{
			return Exchange(p, commands, true);
		}

		static string Exchange(Process p, string[] commands, bool log)
		{
			using (p)
			{
				DataReceivedEventHandler drain = (s, e) => { };
				if (log) { p.OutputDataReceived += drain; p.BeginOutputReadLine(); }
				else { p.ErrorDataReceived += drain; p.BeginErrorReadLine(); }
				foreach (string c in commands) p.StandardInput.WriteLine(c);
				p.StandardInput.Close();
				string text = (log ? p.StandardError : p.StandardOutput).ReadToEnd();
				p.WaitForExit(60000);
				return text;
			}
		}

		// from the first scene to the main menu, past the social login offer, then more commands
		public static string[] FromMenu(params string[] more)
		{
			string[] toMenu = { "frames 300", "tap Cancel", "frames 60" };
			string[] all = new string[toMenu.Length + more.Length];
			toMenu.CopyTo(all, 0);
			more.CopyTo(all, toMenu.Length);
			return all;
		}

		// the screens that `screen` printed, in order
		public static string[] Screens(string output)
		{
			return System.Text.RegularExpressions.Regex.Split(output, "(?m)^(?=scene: )");
		}

		public static string NewDataFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "program-tests", Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			return dir;
		}
	}
}
