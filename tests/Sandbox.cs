using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quavarel.Resilver.Installer.Tests
{
	/// <summary>
	/// Points the install folder, the desktop and the working folder (where Mono puts the start menu)
	/// at a temporary folder that is removed when the tests end, and drives FormMain as a user would.
	/// </summary>
	internal static class Sandbox
	{
		public static readonly string Root = Path.Combine(Path.GetTempPath(), "resilver-tests-" + Process.GetCurrentProcess().Id);
		public static readonly string Desktop = Path.Combine(Root, "Desktop");
		public static readonly string SilverlightInstaller = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "Silverlight", "bin", "Silverlight_x64.exe"));

		static Sandbox()
		{
			Directory.CreateDirectory(Root);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root);
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Desktop);
			Environment.CurrentDirectory = Root;
			EventHandler cleanup = (s, e) => { if (Directory.Exists(Root)) Directory.Delete(Root, true); };
			AppDomain.CurrentDomain.ProcessExit += cleanup;
			AppDomain.CurrentDomain.DomainUnload += cleanup;
		}

		/// <summary>A source folder holding Include/settings.xml with the given elements.</summary>
		public static string SourceDir(params (string Name, string Value)[] settings)
		{
			string dir = Path.Combine(Root, "source-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "Include"));
			File.WriteAllText(Path.Combine(dir, "Include", "settings.xml"),
				"<ResilverInstallerSettings>" + string.Concat(settings.Select(s => $"<{s.Name}>{s.Value}</{s.Name}>")) + "</ResilverInstallerSettings>");
			return dir;
		}

		public static Installer NewInstaller(string sourceDir, string version = "1.0.0") => new Installer(sourceDir, new Version(version));

		public static FormMain Show(Installer installer)
		{
			var form = new FormMain("Copyright © 2021 Quavarel", installer);
			form.Show();
			Application.DoEvents();
			return form;
		}

		public static string Log(Installer installer) => File.ReadAllText(Path.Combine(installer.TargetDir, "Log", "resilver-installer-log.txt"));

		public static T Get<T>(object target, string field) =>
			(T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

		public static void Call(object target, string method, params object[] args) =>
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

		public static void Click(FormMain form, string handler) => Call(form, handler, null, null);

		/// <summary>
		/// Runs the action while each dialog that opens is answered with the next of the given
		/// buttons, then waits until all are answered; returns the captions of the dialogs. A dialog
		/// that cannot be answered is closed after a minute and fails the test.
		/// </summary>
		public static List<string> Answering(Action action, params string[] buttons)
		{
			var captions = new List<string>();
			var answers = new Queue<string>(buttons);
			var timer = new Timer { Interval = 50 };
			var watch = Stopwatch.StartNew();
			timer.Tick += (s, e) =>
			{
				var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
				var button = dialog?.Controls.OfType<Button>().FirstOrDefault(b => b.Text == answers.Peek());
				if (button == null && watch.Elapsed > TimeSpan.FromSeconds(60)) dialog?.Close();
				if (button == null) return;
				captions.Add(dialog.Text);
				answers.Dequeue();
				if (answers.Count == 0) timer.Stop();
				button.PerformClick();
			};
			timer.Start();
			action();
			while (answers.Count > 0 && watch.Elapsed < TimeSpan.FromSeconds(60))
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			timer.Dispose();
			Assert.Empty(answers);
			return captions;
		}
	}
}
