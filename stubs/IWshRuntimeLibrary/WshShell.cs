// Stand-in for the Windows Script Host shell object (IWshRuntimeLibrary interop), which is reached
// through COM and so cannot be created under Mono. It holds only what Installer.CreateShortcut uses:
// a shortcut is written as a small text file holding its target, icon and working folder.
using System.IO;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
	[ComImport]
	[Guid("41904400-BE18-11D3-A28B-00104BD35090")]
	[CoClass(typeof(WshShellClass))]
	public interface WshShell
	{
		object CreateShortcut(string PathLink);
	}

	public class WshShellClass : WshShell
	{
		public object CreateShortcut(string PathLink) => new IWshShortcut(PathLink);
	}

	public class IWshShortcut
	{
		private readonly string _pathLink;

		internal IWshShortcut(string pathLink)
		{
			_pathLink = pathLink;
		}

		public string TargetPath { get; set; }
		public string IconLocation { get; set; }
		public string WorkingDirectory { get; set; }

		public void Save()
		{
			// The Windows shell always has its desktop folder; a new Linux profile may not.
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_pathLink)));
			File.WriteAllLines(_pathLink, new[]
			{
				"TargetPath=" + TargetPath,
				"IconLocation=" + IconLocation,
				"WorkingDirectory=" + WorkingDirectory
			});
		}
	}
}
