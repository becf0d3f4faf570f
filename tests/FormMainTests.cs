/*
 * Drives the installer's main window through reflection on its private fields and handlers. The
 * tests check what the window shows at start, how settings.xml in a fresh source folder brands it
 * and hides or fills its boxes, when Install becomes enabled, and which dialogs each action opens.
 * Each test builds its own source folder and Installer through Sandbox, shows the form, answers
 * modal dialogs by button text and closes the form at the end.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Quavarel.Resilver.Installer.Tests.Sandbox;

namespace Quavarel.Resilver.Installer.Tests
{
	public class FormMainTests
	{
		[Fact]
		public void StartShowsTheWindowAndLogsTheStart()
		{
			// Program.Initialize is private and static, so it is found by reflection and invoked
			// with no target; it returns the FormMain that the program start builds.
			var initialize = typeof(FormMain).Assembly.GetType("Quavarel.Resilver.Installer.Program").GetMethod("Initialize", BindingFlags.Static | BindingFlags.NonPublic);
			var form = (FormMain)initialize.Invoke(null, null);
			form.Show();
			// Lets the window messages queued by Show run before any control is read.
			Application.DoEvents();

			Assert.Equal("Resilver Installer", form.Text);
			Assert.Equal("Welcome to Resilver", Get<Label>(form, "lblWelcome").Text);
			Assert.Equal("Copyright © 2021 Quavarel", Get<Label>(form, "lblCopyright").Text);
			// No install is recorded yet, so the label reads None and the button offers Install
			// rather than Reinstall or Update.
			Assert.Equal("None", Get<Label>(form, "lblInstalledVersion").Text);
			Assert.Equal("Install Version 1.0.0", Get<Button>(form, "btnInstall").Text);
			// The start line is read from the log file under the form's own installer's TargetDir,
			// so it was written before the form was shown.
			Assert.Contains("Resilver Installer 1.0.0 started from", Log(Get<Installer>(form, "_installer")));
			form.Close();
		}

		[Fact]
		public void SettingsBrandTheInstallerHideOverridesAndFillTheBoxes()
		{
			// The application name holds a colon, which the window title keeps but the install
			// folder name leaves out.
			string sourceDir = SourceDir(("ApplicationName", "Demo: App"), ("AllowUserOverrides", "false"), ("ApplicationUrl", "https://app.example/"),
				("LicenseKey", "KEY-1"), ("SilverlightInstallerSource", "/sl/Silverlight_x64.exe"), ("SilverlightInstallerDownloadUrl", "http://127.0.0.1:1/a"));
			// A shortcut.ico in Include becomes the window icon; it is saved at 32×32 so that its
			// width can be checked.
			using (var stream = File.Create(Path.Combine(sourceDir, "Include", "shortcut.ico")))
				new Icon(SystemIcons.Application, 32, 32).Save(stream);
			var installer = NewInstaller(sourceDir);
			var form = Show(installer);

			Assert.Equal("Resilver for Demo: App Installer", form.Text);
			// TargetDir lies under Root because Sandbox sets XDG_DATA_HOME to Root.
			Assert.Equal(Path.Combine(Root, "Quavarel", "Resilver.Demo App"), installer.TargetDir);
			Assert.Equal(32, form.Icon.Width);
			// With AllowUserOverrides false, the override controls are hidden, yet the boxes still
			// hold the configured values.
			Assert.False(Get<TextBox>(form, "tbSlRuntime").Visible);
			Assert.False(Get<TextBox>(form, "tbStartupUrl").Visible);
			Assert.False(Get<TextBox>(form, "tbLicenseKey").Visible);
			Assert.False(Get<LinkLabel>(form, "llDownloadSl").Visible);
			Assert.Equal("/sl/Silverlight_x64.exe", Get<TextBox>(form, "tbSlRuntime").Text);
			Assert.Equal("https://app.example/", Get<TextBox>(form, "tbStartupUrl").Text);
			Assert.Equal("KEY-1", Get<TextBox>(form, "tbLicenseKey").Text);
			form.Close();

			// With overrides allowed, the license key box and the download link show again.
			form = Show(NewInstaller(SourceDir(("AllowUserOverrides", "true"), ("SilverlightInstallerDownloadUrl", "http://127.0.0.1:1/a"))));
			Assert.True(Get<TextBox>(form, "tbLicenseKey").Visible);
			Assert.True(Get<LinkLabel>(form, "llDownloadSl").Visible);
			form.Close();
		}

		[Fact]
		public void DetectFillsThePathUnlessASourceIsConfigured()
		{
			// No installer source is configured, so a file in Include with an installer-like name
			// is detected and its full path fills the box.
			string sourceDir = SourceDir();
			string detected = Path.Combine(sourceDir, "Include", "Silverlight_x64_5.1.exe");
			// An empty file is enough, so detection goes by file name and not by content.
			File.WriteAllText(detected, "");
			var form = Show(NewInstaller(sourceDir));
			Assert.Equal(detected, Get<TextBox>(form, "tbSlRuntime").Text);
			form.Close();

			// A configured source takes precedence over a file that detection would find.
			sourceDir = SourceDir(("SilverlightInstallerSource", "/sl/Silverlight_x64.exe"));
			File.WriteAllText(Path.Combine(sourceDir, "Include", "Silverlight_x64.exe"), "");
			form = Show(NewInstaller(sourceDir));
			Assert.Equal("/sl/Silverlight_x64.exe", Get<TextBox>(form, "tbSlRuntime").Text);
			form.Close();
		}

		[Fact]
		public void OnlyAcceptInTheAgreementTicksAcceptAndEnablesInstall()
		{
			var form = Show(NewInstaller(SourceDir()));
			var install = Get<Button>(form, "btnInstall");
			// A path is set first, so the licence tick is the only thing Install still waits for.
			Get<TextBox>(form, "tbSlRuntime").Text = SilverlightInstaller;

			// Answering returns the captions of the dialogs it answered: here only the agreement
			// dialog, whose Cancel leaves the tick off.
			Assert.Equal(new[] { "License Agreement" }, Answering(() => Click(form, "llLicenseAgreement_LinkClicked"), "Cancel"));
			Assert.False(Get<CheckBox>(form, "cbAccept").Checked);
			Assert.False(install.Enabled);

			Answering(() => Click(form, "llLicenseAgreement_LinkClicked"), "Accept");
			Assert.True(Get<CheckBox>(form, "cbAccept").Checked);
			Assert.True(install.Enabled);

			// Clearing the path disables Install again, so Install needs a path as well as the
			// tick.
			Click(form, "btnClear_Click");
			Assert.Equal("", Get<TextBox>(form, "tbSlRuntime").Text);
			Assert.False(install.Enabled);
			form.Close();
		}

		[Fact]
		public void BrowseAcceptsOnlyASilverlight5Installer()
		{
			var installer = NewInstaller(SourceDir());
			string small = Path.Combine(Root, "Silverlight_x64_small.exe");
			File.WriteAllText(small, "not an installer");

			// The built installer passes, while a small text file and an ordinary assembly both
			// fail.
			Assert.True(installer.IsValidSlInstaller(SilverlightInstaller));
			Assert.False(installer.IsValidSlInstaller(small));
			Assert.False(installer.IsValidSlInstaller(typeof(Installer).Assembly.Location));
		}

		[Fact]
		public void CustomConfigurationClearsThePathAndInstallsWithoutSilverlight()
		{
			var installer = NewInstaller(SourceDir(("ApplicationName", "Custom")));
			var form = Show(installer);
			Get<TextBox>(form, "tbSlRuntime").Text = SilverlightInstaller;
			// Ticking custom configuration after the path is filled clears the path and disables
			// Browse, yet Install stays enabled without a path.
			Get<CheckBox>(form, "cbAccept").Checked = true;

			Get<CheckBox>(form, "cbUseCustomConfiguration").Checked = true;
			Assert.Equal("", Get<TextBox>(form, "tbSlRuntime").Text);
			Assert.False(Get<Button>(form, "btnBrowse").Enabled);
			Assert.True(Get<Button>(form, "btnInstall").Enabled);

			// OK confirms the trial install; Cancel declines the final dialog, which in the run
			// test starts the program and closes the form.
			Answering(() => Click(form, "btnInstall_Click"), "OK", "Cancel");
			Assert.Equal(new Version(1, 0, 0), installer.GetCurrentInstallInfo().Version);
			Assert.True(File.Exists(Path.Combine(installer.TargetDir, "Quavarel.Resilver.Custom.exe")));
			// No plugins folder is made, because the custom configuration installs without the
			// plug-in.
			Assert.False(Directory.Exists(Path.Combine(installer.TargetDir, "Data", "plugins")));
			form.Close();
		}

		[Fact]
		public void KeyThatCannotBeCheckedAndInvalidUrlInstallNothing()
		{
			var installer = NewInstaller(SourceDir(("ApplicationName", "Keyed")));
			var form = Show(installer);
			Get<TextBox>(form, "tbSlRuntime").Text = SilverlightInstaller;
			Get<CheckBox>(form, "cbAccept").Checked = true;

			// The check of this key fails, so a single dialog reports it and the log gets an error
			// line.
			Get<TextBox>(form, "tbLicenseKey").Text = " abcd-1234 ";
			Assert.Equal(new[] { "Cannot check license" }, Answering(() => Click(form, "btnInstall_Click"), "OK"));

			Get<TextBox>(form, "tbLicenseKey").Text = "";
			// An empty key makes this a trial that needs confirmation; the URL without a scheme is
			// then rejected.
			Get<TextBox>(form, "tbStartupUrl").Text = "example/app";
			Assert.Equal(new[] { "Confirm Trial installation", "Invalid Configuration" }, Answering(() => Click(form, "btnInstall_Click"), "OK", "OK"));

			// Neither attempt records an install.
			Assert.Null(installer.GetCurrentInstallInfo().Version);
			Assert.Contains("[ERR] Cannot check license key", Log(installer));
			form.Close();
		}

		[Fact]
		public void SavedDefaultsAreReadAtTheNextStart()
		{
			string sourceDir = SourceDir(("ApplicationName", "Saved"));
			var form = Show(NewInstaller(sourceDir));
			Get<TextBox>(form, "tbSlRuntime").Text = SilverlightInstaller;
			Get<TextBox>(form, "tbStartupUrl").Text = "https://saved.example/";
			Get<TextBox>(form, "tbLicenseKey").Text = "SAVED-KEY";
			// Yes stores the boxes; a fresh Installer on the same source folder reads them back,
			// while the title still comes from settings.xml.
			Answering(() => Call(form, "SaveSettings"), "Yes");
			form.Close();

			form = Show(NewInstaller(sourceDir));
			Assert.Equal("Resilver for Saved Installer", form.Text);
			Assert.Equal(SilverlightInstaller, Get<TextBox>(form, "tbSlRuntime").Text);
			Assert.Equal("https://saved.example/", Get<TextBox>(form, "tbStartupUrl").Text);
			Assert.Equal("SAVED-KEY", Get<TextBox>(form, "tbLicenseKey").Text);
			form.Close();
		}
	}
}
