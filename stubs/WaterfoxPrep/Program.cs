// Stand-in for the app's launcher in the prepared Waterfox browser, a host program that is not
// rebuilt here: it prints the homepage in its profile's prefs.js and whether the Silverlight
// plug-in is in Data/plugins, then exits.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quavarel.Resilver
{
	static class Program
	{
		static void Main()
		{
			string baseDir = AppDomain.CurrentDomain.BaseDirectory;
			string prefs = File.ReadAllText(Path.Combine(baseDir, "Data", "profile", "prefs.js"));
			string homepage = Regex.Match(prefs, "user_pref\\(\"browser.startup.homepage\", \"(.*)\"\\);").Groups[1].Value;
			bool plugin = File.Exists(Path.Combine(baseDir, "Data", "plugins", "npctrl.dll"));
			Console.WriteLine($"Resilver launcher: homepage \"{homepage}\", Silverlight plug-in {(plugin ? "found" : "missing")}");
		}
	}
}
