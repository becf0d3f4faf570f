// Stand-in for Silext.exe, which extracts the Silverlight plug-in files from the Silverlight
// installer. Called as: Silext.exe "<installer>" "<target folder>" s
// Writes the .dll and .exe files that the installer carries into <target folder>/Silverlight and
// exits 0; an installer that carries none ends with 1.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Silext
{
	static class Program
	{
		static int Main(string[] args)
		{
			Assembly installer = null;
			try
			{
				installer = Assembly.LoadFile(Path.GetFullPath(args[0]));
			}
			catch (BadImageFormatException)
			{
			}
			var files = installer?.GetManifestResourceNames().Where(n => n.EndsWith(".dll") || n.EndsWith(".exe")).ToArray() ?? new string[0];

			if (files.Length == 0)
			{
				Console.Error.WriteLine($"No Silverlight plug-in found in \"{args[0]}\"");
				return 1;
			}

			string targetDir = Path.Combine(args[1], "Silverlight");
			Directory.CreateDirectory(targetDir);
			foreach (var name in files)
			{
				using (var stream = installer.GetManifestResourceStream(name))
				using (var file = File.Create(Path.Combine(targetDir, name)))
				{
					stream.CopyTo(file);
				}
			}
			return 0;
		}
	}
}
