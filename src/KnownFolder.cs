namespace Quavarel.Resilver.Installer
{
    /// <summary>
    /// https://en.wikipedia.org/wiki/Known_folders#Known_folder_list
    /// https://msdn.microsoft.com/en-us/library/dd378457.aspx
    /// </summary>
    public enum KnownFolder
    {
        /// <summary>
        /// Contacts Folder
        /// </summary>
        Contacts = 0,

        /// <summary>
        /// Desktop Folder
        /// </summary>
        Desktop = 1,

        /// <summary>
        /// Documents "My Documents" Folder
        /// </summary>
        Documents = 2,

        /// <summary>
        /// Downloads Folder
        /// </summary>
        Downloads = 3,

        /// <summary>
        /// Favorites Folder
        /// </summary>
        Favorites = 4,

        /// <summary>
        /// Links Folder
        /// </summary>
        Links = 5,

        /// <summary>
        /// Music Folder
        /// </summary>
        Music = 6,

        /// <summary>
        /// Pictures Folder
        /// </summary>
        Pictures = 7,

        /// <summary>
        /// Saved Games Folder
        /// </summary>
        SavedGames = 8,

        /// <summary>
        /// Saved Searches Folder
        /// </summary>
        SavedSearches = 9,

        /// <summary>
        /// Videos Folder
        /// </summary>
        Videos = 10
    };
}
