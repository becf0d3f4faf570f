/*
 * Runs full installs through the main window's handlers and checks what they leave behind: files,
 * shortcuts, the prefs.js homepage, the plug-in copy, the install record and the log. The cases
 * cover a trial install, a reinstall, an update, uninstall, starting the installed program,
 * downloading the plug-in installer from a local HTTP server, and installs that must stop.
 * InstallTrial is the shared path into each install: it fills the boxes, accepts the licence and
 * clicks Install with the given dialog answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using static Quavarel.Resilver.Installer.Tests.Sandbox;

namespace Quavarel.Resilver.Installer.Tests
{
	public class InstallTests
	{
		/// <summary>
		/// Written into prefs.js as the browser homepage and kept in the install record; both are
		/// checked after a trial install.
		/// </summary>
		private const string StartupUrl = "https://app.example/start";

		/// <summary>Fills the boxes for a trial, accepts the licence and clicks Install.</summary>
		private static List<string> InstallTrial(FormMain form, string slInstaller, params string[] answers)
		{
			Get<TextBox>(form, "tbSlRuntime").Text = slInstaller;
			Get<TextBox>(form, "tbStartupUrl").Text = StartupUrl;
			// An empty key is what makes the install a trial, so a confirmation dialog always
			// comes first.
			Get<TextBox>(form, "tbLicenseKey").Text = "";
			Get<CheckBox>(form, "cbAccept").Checked = true;
			return Answering(() => Click(form, "btnInstall_Click"), answers);
		}

		[Fact]
		public void TrialInstallSetsUpBrowserPluginShortcutsAndRecord()
		{
			var installer = NewInstaller(SourceDir(("ApplicationName", "Trial")));
			var form = Show(installer);
			// OK confirms the trial; Cancel declines the last dialog, titled after the
			// application, so the form stays open.
			var captions = InstallTrial(form, SilverlightInstaller, "OK", "Cancel");

			string dir = installer.TargetDir;
			Assert.Equal(new[] { "Confirm Trial installation", "Resilver for Trial" }, captions);
			Assert.True(File.Exists(Path.Combine(dir, "Quavarel.Resilver.Trial.exe")));
			// The program is copied under a name that carries the application name, and the
			// generic name is not left in the target.
			Assert.False(File.Exists(Path.Combine(dir, "Quavarel.Resilver.exe")));
			Assert.Contains($"user_pref(\"browser.startup.homepage\", \"{StartupUrl}\");", File.ReadAllText(Path.Combine(dir, "Data", "profile", "prefs.js")));
			Assert.True(File.Exists(Path.Combine(dir, "Data", "plugins", "npctrl.dll")));
			Assert.True(File.Exists(Path.Combine(dir, "Trial.ico")));
			// No Install folder is left in the target.
			Assert.False(Directory.Exists(Path.Combine(dir, "Install")));
			// The shortcut file's text holds TargetPath=, and its name adds TRIAL to the
			// application name. A second copy lands in Root, which Sandbox makes the working
			// folder.
			Assert.Contains("TargetPath=" + Path.Combine(dir, "Quavarel.Resilver.Trial.exe"), File.ReadAllText(Path.Combine(Desktop, "Trial TRIAL.lnk")));
			Assert.True(File.Exists(Path.Combine(Root, "Trial TRIAL.lnk")));
			var record = installer.GetCurrentInstallInfo();
			Assert.Equal(new Version(1, 0, 0), record.Version);
			Assert.Equal(StartupUrl, record.StartupUrl);
			// The label joins the TRIAL tag, the title and the version.
			Assert.Equal("TRIAL Resilver for Trial 1.0.0", Get<Label>(form, "lblInstalledVersion").Text);
			Assert.Contains("[INF] Silverlight installed.", Log(installer));
			form.Close();
		}

		[Fact]
		public void ReinstallKeepsTheLogAndANewerVersionOffersTheUpdate()
		{
			string sourceDir = SourceDir(("ApplicationName", "Again"));
			var installer = NewInstaller(sourceDir);
			var form = Show(installer);
			InstallTrial(form, SilverlightInstaller, "OK", "Cancel");
			Assert.Equal("Reinstall Version 1.0.0", Get<Button>(form, "btnInstall").Text);

			// Installing over an existing install adds a Confirm dialog as the second one. The log
			// file is kept, so it holds two start lines.
			var captions = Answering(() => Click(form, "btnInstall_Click"), "OK", "OK", "Cancel");
			Assert.Equal("Confirm", captions[1]);
			Assert.Equal(2, Regex.Matches(Log(installer), "Install started").Count);
			Assert.True(File.Exists(Path.Combine(installer.TargetDir, "Quavarel.Resilver.Again.exe")));
			form.Close();

			// A new Installer at version 1.1.0 on the same source sees the 1.0.0 record and offers
			// an update. The first Installer then reads 1.1.0, so the record is read from disk.
			form = Show(NewInstaller(sourceDir, "1.1.0"));
			Assert.Equal("Update to Version 1.1.0", Get<Button>(form, "btnInstall").Text);
			Assert.Equal(new[] { "Confirm Trial installation", "Confirm", "Resilver for Again" }, Answering(() => Click(form, "btnInstall_Click"), "OK", "OK", "Cancel"));
			Assert.Equal(new Version(1, 1, 0), installer.GetCurrentInstallInfo().Version);
			form.Close();
		}

		[Fact]
		public void UninstallRemovesTheInstallAndRefillsTheBoxesFromSettings()
		{
			var installer = NewInstaller(SourceDir(("ApplicationName", "Gone"), ("ApplicationUrl", "https://settings.example/")));
			var form = Show(installer);
			InstallTrial(form, SilverlightInstaller, "OK", "Cancel");

			// OK confirms the uninstall; No answers the second dialog.
			Answering(() => Click(form, "btnUninstall_Click"), "OK", "No");
			Assert.False(File.Exists(Path.Combine(installer.TargetDir, "Quavarel.Resilver.Gone.exe")));
			Assert.False(Directory.Exists(Path.Combine(installer.TargetDir, "Data")));
			Assert.False(File.Exists(Path.Combine(Desktop, "Gone TRIAL.lnk")));
			Assert.False(File.Exists(Path.Combine(Root, "Gone TRIAL.lnk")));
			Assert.Null(installer.GetCurrentInstallInfo().Version);
			Assert.Equal("Install Version 1.0.0", Get<Button>(form, "btnInstall").Text);
			// After uninstall the boxes are refilled from settings.xml, so the URL typed for the
			// trial gives way to ApplicationUrl.
			Assert.Equal("https://settings.example/", Get<TextBox>(form, "tbStartupUrl").Text);
			form.Close();
		}

		[Fact]
		public void RunStartsTheInstalledExeAndClosesOrReportsTheFailure()
		{
			var installer = NewInstaller(SourceDir(("ApplicationName", "Runs")));
			var form = Show(installer);
			// Yes on the last dialog starts the installed program and disposes the form; the
			// launch is logged with the path in quotes.
			InstallTrial(form, SilverlightInstaller, "OK", "Yes");
			string exe = Path.Combine(installer.TargetDir, "Quavarel.Resilver.Runs.exe");
			Assert.True(form.IsDisposed);
			Assert.Contains($"Starting Resilver \"{exe}\"", Log(installer));

			// With the program deleted, starting it fails with a dialog and the form stays open.
			File.Delete(exe);
			form = Show(installer);
			Assert.Equal(new[] { "Start Resilver for Runs Failed" }, Answering(() => Click(form, "btnRun_Click"), "OK"));
			Assert.False(form.IsDisposed);
			form.Close();
		}

		[Fact]
		public void DownloadTriesEachUrlInTurn()
		{
			// The download lands in the real user's Downloads folder, not in the sandbox. An
			// existing file there is moved aside and restored in finally, and a folder made here
			// is deleted.
			string downloads = KnownFolders.GetPath(KnownFolder.Downloads, false);
			string target = Path.Combine(downloads, "Silverlight_x64.exe");
			bool hadDownloads = Directory.Exists(downloads), hadTarget = File.Exists(target);
			if (hadTarget) File.Move(target, target + ".kept");
			Directory.CreateDirectory(downloads);

			// Binding to port 0 makes the system pick a free port, which is read and released so
			// that HttpListener can use it.
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string prefix = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
			free.Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			byte[] served = File.ReadAllBytes(SilverlightInstaller);
			// Serves the installer bytes only at /Silverlight_x64.exe and answers 404 for any
			// other path.
			Task.Run(() =>
			{
				while (listener.IsListening)
				{
					var context = listener.GetContext();
					if (context.Request.Url.AbsolutePath == "/Silverlight_x64.exe")
						context.Response.OutputStream.Write(served, 0, served.Length);
					else
						context.Response.StatusCode = 404;
					context.Response.Close();
				}
			});
			try
			{
				// Two URLs separated by a semicolon: the first answers 404 and is logged as a
				// failed download, then the second is tried and succeeds.
				var installer = NewInstaller(SourceDir(("SilverlightInstallerDownloadUrl", $"{prefix}missing; {prefix}Silverlight_x64.exe")));
				var form = Show(installer);
				Assert.Equal(new[] { "Confirm Download" }, Answering(() => Click(form, "llDownloadSl_LinkClicked"), "OK"));
				Assert.Equal(target, Get<TextBox>(form, "tbSlRuntime").Text);
				Assert.True(installer.IsValidSlInstaller(target));
				Assert.Contains("[ERR] Download failed", Log(installer));
				form.Close();

				// With only the missing URL, the download fails, a dialog reports it and the box
				// stays empty.
				form = Show(NewInstaller(SourceDir(("SilverlightInstallerDownloadUrl", $"{prefix}missing"))));
				Get<TextBox>(form, "tbSlRuntime").Text = "";
				Assert.Equal(new[] { "Confirm Download", "Download Failed" }, Answering(() => Click(form, "llDownloadSl_LinkClicked"), "OK", "OK"));
				Assert.Equal("", Get<TextBox>(form, "tbSlRuntime").Text);
				form.Close();
			}
			finally
			{
				listener.Close();
				File.Delete(target);
				if (hadTarget) File.Move(target + ".kept", target);
				if (!hadDownloads) Directory.Delete(downloads);
			}
		}

		[Fact]
		public void InstallerWithoutPluginFailsWithTheErrorInTheLog()
		{
			var installer = NewInstaller(SourceDir(("ApplicationName", "Broken")));
			string notAnInstaller = Path.Combine(Root, "Silverlight_x64_broken.exe");
			File.WriteAllText(notAnInstaller, "no plug-in here");
			var form = Show(installer);

			// A path that does not exist is rejected as invalid configuration before the install
			// starts, so no start line is logged.
			var missing = InstallTrial(form, Path.Combine(Root, "missing", "Silverlight_x64.exe"), "OK", "OK");
			Assert.Equal(new[] { "Confirm Trial installation", "Invalid Configuration" }, missing);
			Assert.DoesNotContain("Install started", Log(installer));

			// A file that exists but carries no plug-in passes that check and fails at the plug-in
			// step, which logs an error with a code and records no install.
			var captions = InstallTrial(form, notAnInstaller, "OK", "OK");
			Assert.Equal("Resilver for Broken Installation Failed", captions[1]);
			Assert.Contains("[ERR] Silverlight installation failed. Code 0", Log(installer));
			Assert.Null(installer.GetCurrentInstallInfo().Version);
			form.Close();
		}
	}
}
