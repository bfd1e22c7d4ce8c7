namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Properties
{
    /// <summary>
    /// Texts of the About box.
    /// </summary>
    public static class Labels
    {
        /// <summary>
        /// {0} application group, {1} application name, {2} version.
        /// </summary>
        public static string ApplicationDescription { get { return "{0} {1}"; } }
        public static string ProductVersion { get { return "Version "; } }
        public static string BusinessPage { get { return "https://www.example.com/"; } }
        /// <summary>
        /// The folder the log files are written to (a full path, so it stands alone when combined).
        /// </summary>
        public static string LogDirectory { get { return Configurations.Configuration.LogFilesDirectory; } }
    }

    public static class Messages
    {
        public static string ErrorAtOpening { get { return "Opening the log folder failed"; } }
    }
}
