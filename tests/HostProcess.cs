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
			var info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
			};
			info.ArgumentList.Add(typeof(Host.Session).Assembly.Location);
			info.ArgumentList.Add("--data");
			info.ArgumentList.Add(dataFolder);
			if (backendData != null) info.Environment["BACKEND_DATA"] = backendData;
			using (Process p = Process.Start(info))
			{
				p.ErrorDataReceived += (s, e) => { };
				p.BeginErrorReadLine();
				foreach (string c in commands) p.StandardInput.WriteLine(c);
				p.StandardInput.Close();
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit(60000);
				return output;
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
