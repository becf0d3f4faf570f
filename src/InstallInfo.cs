/*
 * Stores the details of a finished install in a small XML file and reads them back. Load returns
 * defaults when the file is missing or unreadable. Write expects a complete object.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Quavarel.Resilver.Installer
{
	public class InstallInfo
	{
		public InstallInfo() { }

		public Version Version { get; set; }
		public string SlInstallerPath { get; set; } = string.Empty;
		public string StartupUrl { get; set; } = string.Empty;
		public string LicenseKey { get; set; } = string.Empty;
		public DateTime InstallDate { get; set; } = DateTime.MinValue;
	}

	public static class InstallInfoManager
	{
		const string RootElemName = "ResilverInstallInfo";

		public static InstallInfo Load(string installInfoPath)
		{
			var ret = new InstallInfo();
			if (File.Exists(installInfoPath))
			{
				try
				{
					var rootElem = XDocument.Load(installInfoPath).Element(RootElemName);
					if (rootElem != null)
					{
						// A missing or unparseable version becomes null rather than failing the
						// whole load.
						ret.Version = Version.TryParse(rootElem.Element("Version")?.Value ?? string.Empty, out var iVersion) ? iVersion : null;
						ret.SlInstallerPath = rootElem.Element("SlInstallerPath")?.Value ?? string.Empty;
						ret.StartupUrl = rootElem.Element("StartupUrl")?.Value ?? string.Empty;
						ret.LicenseKey = rootElem.Element("LicenseKey")?.Value ?? string.Empty;
						// Write stores the date in the round-trip "O" format, which TryParse reads
						// back here. Any other or missing text falls back to MinValue.
						ret.InstallDate = DateTime.TryParse(rootElem.Element("InstallDate")?.Value ?? string.Empty, out var iDate) ? iDate : DateTime.MinValue;
					}
				}
				catch { }
			}
			return ret;
		}

		public static void Write(string installInfoPath, InstallInfo installInfo)
		{
			var doc = new XDocument(
				new XElement(RootElemName,
				new XElement("Version", installInfo.Version.ToString(3)),
				new XElement("SlInstallerPath", installInfo.SlInstallerPath),
				new XElement("StartupUrl", installInfo.StartupUrl),
				new XElement("LicenseKey", installInfo.LicenseKey),
				new XElement("InstallDate", installInfo.InstallDate.ToString("O"))
				));

			Directory.CreateDirectory(Path.GetDirectoryName(installInfoPath));
			doc.Save(installInfoPath);
		}
	}
}
