namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Helpers
{
    public static class Assembly
    {
        /// <summary>
        /// The program's own version.
        /// </summary>
        public static string Version { get { return typeof(Assembly).Assembly.GetName().Version.ToString(); } }
    }
}
