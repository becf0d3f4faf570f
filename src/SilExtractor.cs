/*
 * Checks whether a file looks like the expected Sl installer and, if it does, runs an external
 * extractor on it and reports the outcome.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Quavarel.Resilver.Installer
{
	public static class SilExtractor
	{
		public const string SlLauncherFileName = "sllauncher.exe";
		public const string SlInstallerInternalName = "SFXCAB.EXE";
		public class InstallSlRuntimeResult
		{
			public bool IsValidInstaller { get; set; }
			public bool IsSuccess { get; set; }
			public int ResultCode { get; set; }
			public string Launcher { get; set; }
		}

		public enum SlRuntimeCheckResult
		{
			NotSet,
			Ok,
			NotFound,
			Not64Bit,
			Unsupported
		}

		/// <summary>
		/// Runs hidden and blocks, with no timeout, until the process exits.
		/// </summary>
		private static int ExecuteProcess(string fileName, string args)
		{
			var startInfo = new ProcessStartInfo()
			{
				FileName = fileName,
				Arguments = args,
				CreateNoWindow = true,
				WindowStyle = ProcessWindowStyle.Hidden,
				UseShellExecute = false
			};
			using (var process = new Process() { StartInfo = startInfo })
			{
				process.Start();
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		/// <summary>
		/// A file failing any check returns IsValidInstaller and IsSuccess false without running
		/// anything. Otherwise an exit code of 0 or more counts as success, and Launcher then holds
		/// the first sllauncher.exe found under targetPath, or empty.
		/// </summary>
		public static InstallSlRuntimeResult InstallSlRuntime(string silexPath, string fileName, string targetPath)
		{
			var ret = new InstallSlRuntimeResult();
			var fileInfo = FileVersionInfo.GetVersionInfo(fileName);
			if (fileInfo.InternalName == SlInstallerInternalName
				&& fileInfo.FileMajorPart == 5
				&& new FileInfo(fileName).Length >= 10000000)
			{
				Directory.CreateDirectory(targetPath);
				ret.IsValidInstaller = true;
				ret.ResultCode = ExecuteProcess(silexPath, $"\"{fileName}\" \"{targetPath}\" s");
				ret.IsSuccess = ret.ResultCode >= 0;
				ret.Launcher = ret.IsSuccess
					? Directory.GetFiles(targetPath, SlLauncherFileName, SearchOption.AllDirectories).FirstOrDefault() ?? string.Empty
					: string.Empty;
			}

			return ret;
		}
	}
}
