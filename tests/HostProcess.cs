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

		public static string NewDataFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "program-tests", Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			return dir;
		}
	}
}
