namespace Quavarel.Resilver.Installer
{
    /// <summary>
    /// State of an app installation.
    /// </summary>
    public enum InstallState
    {
        /// <summary>
        /// The product is not installed.
        /// </summary>
        None = 0, //0

        /// <summary>
        /// The product is running the installation.
        /// </summary>
        Started, //1

        /// <summary>
        /// The product has completed the installation process
        /// </summary>
        Completed, //2

        /// <summary>
        /// The product's installer encountered an error
        /// </summary>
        Failed, //3
    };
}
