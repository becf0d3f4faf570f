/*
 * Installs, uninstalls and launches one named instance of the app under the user's local app data
 * folder. The constructor reads settings from the Include folder and derives every path and name
 * from the cleaned ApplicationName, which keeps instances apart. Install stops running copies,
 * wipes the target folder, unpacks embedded resources and the browser zip, then adds the icon and
 * shortcuts. It can also unpack the Sl runtime, and it writes the install info last. Results reach
 * callers through the stateChangeAction callback, not exceptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quavarel.Resilver.Installer
{
	public class Installer
	{
		private const string CompanyName = "Quavarel";
		private const string AppBaseName = "Resilver";
		private const string InstallInfoFileName = "installinfo";
		private const string SlInstallerFileName = "Silverlight_x64.exe";
		private const string SlInstallerInternalName = "SFXCAB.EXE";
		private const string IncludeShortcutIconFileName = "shortcut.ico";
		private const string DefaultShortcutIconFileName = "Resilver.ico";
		private const string DefaultAppProcessName = "Quavarel.Resilver";
		private readonly Logger _logger;
		/// <summary>
		/// Root of the instance under LocalApplicationData. The log, work folder, exe and install
		/// info all live beneath it, so deleting it removes all of them.
		/// </summary>
		private readonly string _targetDir;
		private readonly string _workDir;
		private readonly string _sourceDir;
		private readonly string _defaultExe;
		private readonly string _targetExe;
		private readonly string _installInfoFile;
		private readonly string _settingsFile;
		private readonly string _includeDir;
		private readonly string _shortcutIconFile;
		private readonly string _applicationName;
		private readonly string _iconFileName;
		private readonly string _shortcutFileName;
		private readonly string _appProcessName;

		public Installer(string sourceDir, Version sourceVersion)
		{
			_sourceDir = sourceDir ?? throw new ArgumentNullException(nameof(sourceDir));
			_includeDir = Path.Combine(_sourceDir, "Include");
			_settingsFile = Path.Combine(_includeDir, "settings.xml");
			_shortcutIconFile = Path.Combine(_includeDir, IncludeShortcutIconFileName);
			// Settings must load before any name is derived, because ApplicationName drives the
			// folder, exe, icon and shortcut names below.
			Settings = SettingsManager.Load(_settingsFile);
			string cleanAppName = CleanName(Settings.ApplicationName);
			// Example: ApplicationName "My:App" cleans to "MyApp". That gives AppBaseName +
			// ".MyApp" here, an icon "MyApp.ico" and a shortcut "MyApp". An empty or all-invalid
			// name falls back to AppBaseName for all three.
			_applicationName = string.IsNullOrWhiteSpace(cleanAppName) ? AppBaseName : $"{AppBaseName}.{cleanAppName}";
			_iconFileName = $"{(string.IsNullOrWhiteSpace(cleanAppName) ? AppBaseName : cleanAppName)}.ico";
			_shortcutFileName = string.IsNullOrWhiteSpace(cleanAppName) ? AppBaseName : cleanAppName;
			_targetDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyName, _applicationName);
			_logger = CreateLogger(_targetDir);
			_workDir = Path.Combine(_targetDir, "Install");
			_defaultExe = Path.Combine(_targetDir, "Quavarel.Resilver.exe");
			_appProcessName = string.IsNullOrWhiteSpace(cleanAppName) ? DefaultAppProcessName : $"{DefaultAppProcessName}.{cleanAppName}";
			_targetExe = Path.Combine(_targetDir, $"{_appProcessName}.exe");
			_installInfoFile = Path.Combine(_targetDir, InstallInfoFileName);
			SourceVersion = sourceVersion ?? throw new ArgumentNullException(nameof(sourceVersion));
			ShortcutIconFile = File.Exists(_shortcutIconFile) ? _shortcutIconFile : string.Empty;

			// Ensure a modern security protocol is used
			ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
		}

		/// <summary>
		/// Strips the characters Windows forbids in file names, so the result can go into folder,
		/// exe and shortcut names.
		/// </summary>
		private static string CleanName(string name) => Regex.Replace(name, "[\\\\/?:*\"><|]+", "", RegexOptions.Compiled);

		private static Logger CreateLogger(string basePath)
		{
			string logDir = Path.Combine(basePath, "Log");
			Directory.CreateDirectory(logDir);
			var logger = new Logger(Path.Combine(logDir, "resilver-installer-log.txt"));
			logger.Information("---------------------------------------");
			logger.Information($"CurrentDirectory: \"{Environment.CurrentDirectory}\"");
			logger.Information($"AppData: \"{basePath}\"");
            logger.Information($"OS: \"{Environment.OSVersion}\"");
            return logger;
        }

        public string TargetDir => _targetDir;

        public Settings Settings { get; }

		public string ShortcutIconFile { get; }

		public Version SourceVersion { get; }

		public Logger Logger => _logger;

		public InstallInfo GetCurrentInstallInfo()
		{
			return InstallInfoManager.Load(_installInfoFile);
		}

		public const string SlInstallerFileSearch = "Silverlight_x64*.exe";
		/// <summary>
		/// Searches Include, the source folder, Downloads, Desktop and Documents, in that order.
		/// Only the top level of each folder is searched, and missing folders are skipped. Returns
		/// the first match, or an empty string when nothing matches.
		/// </summary>
		public string DetectSilverlightInstaller()
		{
			// detect installer in these folders
			foreach (var dir in new[] { _includeDir,
				_sourceDir,
				KnownFolders.GetPath(KnownFolder.Downloads, false),
				KnownFolders.GetPath(KnownFolder.Desktop, false),
				KnownFolders.GetPath(KnownFolder.Documents, false) })
			{
				if (Directory.Exists(dir))
				{
					var installer = Directory.GetFiles(dir, SlInstallerFileSearch, SearchOption.TopDirectoryOnly).FirstOrDefault();
					if (installer != null)
					{
						_logger.Information($"Silverlight installer detected at \"{installer}\"");
						return installer;
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Tries each absolute, well-formed URL from the semicolon-separated setting in order.
		/// Returns the path of the first successful download, or null when the list is empty or
		/// every attempt fails.
		/// </summary>
		public string DownloadSilverlight()
		{
			string targetDir = KnownFolders.GetPath(KnownFolder.Downloads, false);
			string fileName = Path.Combine(targetDir, SlInstallerFileName);
			if (File.Exists(fileName)) File.Delete(fileName);

			var urls = Settings.SilverlightInstallerDownloadUrl.Split(';').Select(i => i.Trim()).Where(i => Uri.IsWellFormedUriString(i, UriKind.Absolute)).ToList();
			using (var client = new WebClient())
			{
				foreach (var url in urls)
				{
					try
					{
						_logger.Information($"Attempting download of SL Installer from \"{url}\"");
						client.DownloadFile(url, fileName);
						_logger.Information($"Download success \"{fileName}\"");
						return fileName;
					}
					catch (Exception e)
					{
						_logger.Error($"Download failed \"{e.Message}\"");
					}
				}
			}
			return null;
		}

		public enum LicenseState
		{
            Unknown,
			Valid,
			Invalid
		}

		private const string AppAPIUrl = "https://licensing.example/vallic/index.php";
		/// <summary>
		/// Posts product, version and instance name as a form. A reply of "ERR", or any exception
		/// from the request, gives Unknown. Exactly "OK" gives Valid, and any other text gives
		/// Invalid.
		/// </summary>
		public LicenseState ValidateLicenseKey(string licenseKey)
		{
			using (var client = new WebClient())
			{
				try
				{
					var data = new System.Collections.Specialized.NameValueCollection
					{
						{ "product", "resilver" },
						{ "version", SourceVersion.ToString(3) },
						{ "instance", _applicationName },
						{ "tkey", "TKEY_PLACEHOLDER" }
                    };
					client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
					byte[] response = client.UploadValues(AppAPIUrl, "POST", data);
					string responseString = Encoding.UTF8.GetString(response);
					if (responseString == "ERR")
					{
						// service error
						return LicenseState.Unknown;
					};
					return responseString == "OK" ? LicenseState.Valid : LicenseState.Invalid;
				}
				catch
				{
					// connection error
					return LicenseState.Unknown;
				}
			}
		}

		public void Install(InstallInfo installInfo, Action<InstallState> stateChangeAction)
		{
			if (installInfo == null) throw new ArgumentNullException(nameof(installInfo));
			if (stateChangeAction == null) throw new ArgumentNullException(nameof(stateChangeAction));

			try
			{
				_logger.Information("Install started.");
				stateChangeAction(InstallState.Started);

				// Running copies must be gone before the folder is deleted, or locked files make
				// Directory.Delete throw.
				ShutdownResilver();
				if (Directory.Exists(_targetDir))
				{
					_logger.Information("Cleanup previous installation");

					_logger.Backup(); // ensures log survives deletion
					Directory.Delete(_targetDir, recursive: true);
				}

				Directory.CreateDirectory(_workDir);
				// The log lives under _targetDir, so the delete above erased it. This writes the
				// saved text back once the folder exists again.
				_logger.Restore();

				_logger.Information($"Writing payload to \"{_workDir}\"");
				var files = WriteResourceFiles(_workDir);

				_logger.Information("Extracting Waterfox");
				// If the zip resource is missing, FirstOrDefault yields null and
				// ExtractToDirectory throws. The catch below then reports Failed.
				ZipFile.ExtractToDirectory(files.FirstOrDefault(ef => Path.GetFileName(ef) == "WaterfoxPrep.zip"), _targetDir);

				UpdateWfPrefs(installInfo);

				// rename main exe: Quavarel.Resilver.{CleanAppName}.exe
				if (_defaultExe != _targetExe) File.Move(_defaultExe, _targetExe);

				_logger.Information("Copying icons");
				string shortcutIconFilePath = Path.Combine(_targetDir, _iconFileName);
				// The Include icon wins over the embedded default. Either one is copied under the
				// instance's own icon name inside _targetDir.
				File.Copy(!string.IsNullOrEmpty(ShortcutIconFile) ? ShortcutIconFile : files.FirstOrDefault(ef => Path.GetFileName(ef) == DefaultShortcutIconFileName), shortcutIconFilePath, overwrite: true);

				_logger.Information("Creating shortcuts");
				// A blank LicenseKey adds " TRIAL" to the shortcut name. Uninstall rebuilds the
				// name the same way, so it needs the same LicenseKey to find these shortcuts.
				string shortcutFileName = (string.IsNullOrWhiteSpace(installInfo.LicenseKey)) ? $"{_shortcutFileName} TRIAL" : _shortcutFileName;
				CreateShortcut(Environment.SpecialFolder.Desktop, _targetExe, _targetDir, shortcutIconFilePath, shortcutFileName);
				CreateShortcut(Environment.SpecialFolder.StartMenu, _targetExe, _targetDir, shortcutIconFilePath, shortcutFileName);

				// Silverlight installation
				if (File.Exists(installInfo.SlInstallerPath))
				{
					_logger.Information($"Copy Silverlight installer file \"{installInfo.SlInstallerPath}\"");
					string slInstallerPath = Path.Combine(_workDir, SlInstallerFileName);
					File.Copy(installInfo.SlInstallerPath, slInstallerPath, overwrite: true);

					// The copy in _workDir is what gets unpacked. A failed result throws, so
					// Failed is reported and no install info is written.
					var slRuntimeResult = SilExtractor.InstallSlRuntime(silexPath: files.FirstOrDefault(ef => Path.GetFileName(ef) == "Silext.exe"), fileName: slInstallerPath, targetPath: _workDir);
					if (slRuntimeResult.IsSuccess)
					{
						// repack 
						string npdllPath = Path.GetDirectoryName(Directory.EnumerateFiles(_workDir, "npctrl.dll", SearchOption.AllDirectories).FirstOrDefault());
						// The folder holding npctrl.dll, wherever the extractor placed it, is
						// moved whole to become Data\plugins under _targetDir.
						string dataPath = Path.Combine(_targetDir, "Data");
						if (!Directory.Exists(dataPath)) Directory.CreateDirectory(dataPath);
						string pluginsPath = Path.Combine(dataPath, "plugins");
						if (Directory.Exists(pluginsPath)) Directory.Delete(pluginsPath);
						Directory.Move(npdllPath, pluginsPath);
						_logger.Information("Silverlight installed.");
					}
					else
					{
						_logger.Error($"Silverlight installation failed. Code {slRuntimeResult.ResultCode}");
						throw new InvalidOperationException("Silverlight could not be registered");
					}
				}

				// Write info file
				_logger.Information("Writing installinfo");
				// Written only after every earlier step succeeded. The previous file was deleted
				// with _targetDir, so a failed install leaves no install info behind.
				InstallInfoManager.Write(_installInfoFile, installInfo);

				// Final
				Cleanup();
				stateChangeAction(InstallState.Completed);
			}
			catch (Exception e)
			{
				// Steps that already finished are not undone, so a partly filled _targetDir may
				// remain after a failure.
				_logger.Error($"Installation failed. {e.Message}");
				stateChangeAction(InstallState.Failed);
			}
		}

		private void Cleanup()
		{
			_logger.Information("Cleaning up installer files");
			try
			{
				Directory.Delete(_workDir, true);
			}
			catch (Exception e)
			{
				_logger.Error($"Could not remove workdir - {e.Message}");
			}
		}

		/// <summary>
		/// Removes the two shortcuts under the name Install gave them, then all of _targetDir,
		/// including the log and install info. Items that don't exist are skipped.
		/// </summary>
		public void Uninstall(InstallInfo installInfo, Action<InstallState> stateChangeAction)
		{
			if (installInfo == null) throw new ArgumentNullException(nameof(installInfo));
			if (stateChangeAction == null) throw new ArgumentNullException(nameof(stateChangeAction));

			try
			{
				_logger.Information("Uninstall started.");
				stateChangeAction(InstallState.Started);

				ShutdownResilver();
				string shortcutFileName = string.IsNullOrWhiteSpace(installInfo.LicenseKey) ? $"{_shortcutFileName} TRIAL" : _shortcutFileName;
				string desktopShortcutPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), $"{shortcutFileName}.lnk");
				string startmenuShortcutPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), $"{shortcutFileName}.lnk");
				if (File.Exists(desktopShortcutPath)) File.Delete(desktopShortcutPath);
				if (File.Exists(startmenuShortcutPath)) File.Delete(startmenuShortcutPath);

				if (Directory.Exists(_targetDir)) Directory.Delete(_targetDir, true);

				stateChangeAction(InstallState.Completed);
			}
			catch (Exception e)
			{
				_logger.Error($"Uninstall failed. {e.Message}");
				stateChangeAction(InstallState.Failed);
			}
		}

		public void Run(Action<InstallState> stateChangeAction)
		{
			if (stateChangeAction == null) throw new ArgumentNullException(nameof(stateChangeAction));
			try
			{
				_logger.Information($"Starting Resilver \"{_targetExe}\"");
				stateChangeAction(InstallState.Started);

				var psi = new ProcessStartInfo() { UseShellExecute = true, FileName = _targetExe, WorkingDirectory = _targetDir };
				Process.Start(psi);

				stateChangeAction(InstallState.Completed);
			}
			catch (Exception e)
			{
				_logger.Error($"Run failed. {e.Message}");
				stateChangeAction(InstallState.Failed);
			}
		}

		/// <summary>
		/// Requires InternalName SlInstallerInternalName, a file major version of 5 or more and a
		/// size of at least 10000000 bytes. InstallSlRuntime applies the same checks but requires a
		/// major version of exactly 5.
		/// </summary>
		public bool IsValidSlInstaller(string fileName)
		{
			var fileInfo = FileVersionInfo.GetVersionInfo(fileName);
			return fileInfo.InternalName == SlInstallerInternalName
				&& fileInfo.FileMajorPart >= 5
				&& new FileInfo(fileName).Length >= 10000000;
		}

		/// <summary>
		/// Does nothing when StartupUrl is blank. In each prefs.js under _targetDir, the first
		/// homepage line is replaced and the file is rewritten; files without that line are left
		/// unchanged. Example: StartupUrl x yields user_pref("browser.startup.homepage", "x");.
		/// </summary>
		private void UpdateWfPrefs(InstallInfo installInfo)
		{
			if (string.IsNullOrWhiteSpace(installInfo.StartupUrl)) return;

			_logger.Information("Updating Waterfox prefences");
			foreach (var prefPath in Directory.EnumerateFiles(_targetDir, "prefs.js", SearchOption.AllDirectories))
			{
				var lines = File.ReadAllLines(prefPath);

				for (int i = 0; i < lines.Length; i++)
				{
					if (lines[i].StartsWith("user_pref(\"browser.startup.homepage\""))
					{
						lines[i] = $"user_pref(\"browser.startup.homepage\", \"{installInfo.StartupUrl}\");";
						_logger.Information($"Writing {prefPath}");
						File.WriteAllLines(prefPath, lines);
						break;
					}
				}
			}
		}

		public void WriteSettings()
		{
			SettingsManager.Write(_settingsFile, Settings);
		}

		/// <summary>
		/// Only processes with this instance's name in the current session are killed. Each gets up
		/// to 1000 ms to exit. If any were found, a 2000 ms pause follows before files are touched.
		/// </summary>
		private void ShutdownResilver()
		{
			_logger.Information("Shutting down Resilver instances");
			var mySessId = Process.GetCurrentProcess().SessionId;
			var processes = Process.GetProcessesByName(_appProcessName).Where(p => p.SessionId == mySessId);
			bool procsShutDown = false;
			foreach (var p in processes)
			{
				KillProcessAndChildren(p.Id);
				p.WaitForExit(1000);
				procsShutDown = true;
			}

			// Allow filesystem grace period
			if (procsShutDown) Thread.Sleep(2000);
		}

		/// <summary>
		/// Works depth first: children found through WMI by ParentProcessID are killed before their
		/// parent. The ArgumentException that GetProcessById throws for an already exited process
		/// is ignored.
		/// </summary>
		private static void KillProcessAndChildren(int pid)
		{
			// kill childs
			using (var s = new System.Management.ManagementObjectSearcher($"SELECT * FROM Win32_Process WHERE ParentProcessID={pid}"))
			using (var objs = s.Get())
			{
				foreach (System.Management.ManagementObject obj in objs)
				{
					KillProcessAndChildren(Convert.ToInt32(obj["ProcessID"]));
				}
				try
				{
					var process = Process.GetProcessById(pid);
					process?.Kill();
				}
				catch (ArgumentException) { }
			}
		}

		private void CreateShortcut(Environment.SpecialFolder folder, string targetPath, string workDir, string iconPath, string shortcutFileName)
		{
			string targetLinkPath = Path.Combine(Environment.GetFolderPath(folder), $"{shortcutFileName}.lnk");
			var shell = new IWshRuntimeLibrary.WshShell();
			var shortcut = shell.CreateShortcut(targetLinkPath) as IWshRuntimeLibrary.IWshShortcut;
			shortcut.TargetPath = targetPath;
			shortcut.IconLocation = iconPath;
			shortcut.WorkingDirectory = workDir;
			shortcut.Save();
		}

		/// <summary>
		/// Writes every embedded resource except compiled .resources files and returns their paths.
		/// The first Name.Length + 1 characters are cut off each name, so in assembly A the
		/// resource A.x.zip becomes x.zip. Every name must start with that prefix.
		/// </summary>
		private IEnumerable<string> WriteResourceFiles(string targetDir)
		{
			var ret = new List<string>();
			var assembly = Assembly.GetExecutingAssembly();
			var name = assembly.GetName();
			foreach (var resourceName in assembly.GetManifestResourceNames().Where(n => !n.EndsWith(".resources")))
			{
				using (var stream = assembly.GetManifestResourceStream(resourceName))
				{
					string targetFile = Path.Combine(targetDir, resourceName.Remove(0, name.Name.Length + 1));
					using (FileStream fileStream = new FileStream(targetFile, FileMode.Create, FileAccess.Write))
					{
						stream.CopyTo(fileStream);
						ret.Add(targetFile);
					}
				}
			}
			return ret;
		}
	}
}
