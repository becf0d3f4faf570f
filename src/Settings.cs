/*
 * Reads installer settings from an XML file under root RootElemName and writes them back in the
 * same shape. Load starts from defaults and overwrites each field from its trimmed element. A
 * missing file, missing root or malformed XML leaves every default, since errors are swallowed.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Quavarel.Resilver.Installer
{
	public class Settings
	{
		public Settings() { }

		public string ApplicationUrl { get; set; } = string.Empty;
		public string SilverlightInstallerSource { get; set; } = string.Empty;
		public string SilverlightInstallerDownloadUrl { get; set; } = string.Empty;
		public string LicenseKey { get; set; } = string.Empty;
		public bool AllowUserOverrides { get; set; } = true;
		public string ApplicationName { get; set; } = string.Empty;
	}

	public static class SettingsManager
	{
		const string RootElemName = "ResilverInstallerSettings";
		public static Settings Load(string settingsPath)
		{
			var ret = new Settings();
			if (File.Exists(settingsPath))
			{
				try
				{
					var rootElem = XDocument.Load(settingsPath).Element(RootElemName);
					if (rootElem != null)
					{
						// A missing element gives an empty string, never null, so callers such as
						// CleanName always get text.
						ret.ApplicationUrl = rootElem.Element("ApplicationUrl")?.Value?.Trim() ?? string.Empty;
						ret.SilverlightInstallerSource = rootElem.Element("SilverlightInstallerSource")?.Value?.Trim() ?? string.Empty;
						ret.SilverlightInstallerDownloadUrl = rootElem.Element("SilverlightInstallerDownloadUrl")?.Value?.Trim() ?? string.Empty;
						ret.LicenseKey = rootElem.Element("LicenseKey")?.Value?.Trim() ?? string.Empty;
						// Only "0" or "false", in any case and after trimming, turns this off. For
						// example, " False " gives false, while "no" or a missing element gives
						// true.
						ret.AllowUserOverrides = !new[] { "0", "FALSE" }.Contains((rootElem.Element("AllowUserOverrides")?.Value?.Trim() ?? string.Empty).ToUpperInvariant());
						ret.ApplicationName = rootElem.Element("ApplicationName")?.Value?.Trim() ?? string.Empty;
                    }
				}
				catch { }
			}
			return ret;
		}

		public static void Write(string settingsPath, Settings settings)
		{
			var doc = new XDocument(
				new XElement(RootElemName,
				new XElement("ApplicationUrl", settings.ApplicationUrl),
				new XElement("SilverlightInstallerSource", settings.SilverlightInstallerSource),
				new XElement("SilverlightInstallerDownloadUrl", settings.SilverlightInstallerDownloadUrl),
				new XElement("LicenseKey", settings.LicenseKey),
				new XElement("AllowUserOverrides", settings.AllowUserOverrides ? "true":"false"),
				new XElement("ApplicationName", settings.ApplicationName)
				));

			// Creates the folder first so Save doesn't fail when it is missing.
			Directory.CreateDirectory(Path.GetDirectoryName(settingsPath));
            doc.Save(settingsPath);
        }
	}
}
