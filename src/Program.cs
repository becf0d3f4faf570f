/*
 * Starts the WinForms installer. It builds an Installer rooted at the folder holding the
 * executable and sends application exit and UI-thread exceptions to its log before running the
 * main form.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace Quavarel.Resilver.Installer
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			var mainForm = Initialize();
			if (mainForm != null)
				Application.Run(mainForm);
		}

		private static FormMain Initialize()
		{
			// fetch info
			var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
			var sourceVersion = new Version(assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Build);
			string startupPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			// create installer
			var installer = new Installer(startupPath, sourceVersion);

			// setup logger
			Application.ApplicationExit += (s, e) =>
			{
				installer.Logger.Information("Application exit");
			};

			// With a handler attached, UI-thread exceptions are logged instead of showing the
			// default dialog.
			Application.ThreadException += (s, e) =>
			{
				installer.Logger.Error($"Fatal Exception: {e.Exception.Message}\r\n{e.Exception.StackTrace}");
			};

			// startup
			installer.Logger.Information($"Resilver Installer {sourceVersion} started from \"{startupPath}\"");
			return new FormMain(fileVersionInfo.LegalCopyright, installer);
		}
	}
}
