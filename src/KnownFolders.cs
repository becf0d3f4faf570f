using System;
using System.IO;

namespace Quavarel.Resilver.Installer
{
	/// <summary>
	/// Paths of the <see cref="KnownFolder"/>s: each is its standard folder under the user's profile,
	/// or under the profile named Default beside it.
	/// </summary>
	public static class KnownFolders
	{
		private static readonly string[] FolderNames =
		{
			"Contacts", "Desktop", "Documents", "Downloads", "Favorites", "Links",
			"Music", "Pictures", "Saved Games", "Searches", "Videos"
		};

		public static string GetPath(KnownFolder knownFolder, bool defaultUser)
		{
			string profile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			if (defaultUser) profile = Path.Combine(Path.GetDirectoryName(profile), "Default");
			return Path.Combine(profile, FolderNames[(int)knownFolder]);
		}
	}
}
