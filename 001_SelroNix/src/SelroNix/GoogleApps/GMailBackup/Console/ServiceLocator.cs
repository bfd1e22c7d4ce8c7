/*
 * Gives the forms one shared GoogleAuthService, created on first use and returned by both Instance
 * and GetAuthService. It also gives the configuration that AppConfig loads once and then shares.
 */
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;

namespace SelroNix.GoogleApps.GMailBackup.Console
{
    /// <summary>
    /// Where the controls find the running program's service and settings.
    /// </summary>
    public static class ServiceLocator
    {
        private static GoogleAuthService s_instance;

        public static GoogleAuthService Instance
        {
            get { return s_instance ?? (s_instance = new GoogleAuthService()); }
        }

        public static GoogleAuthService GetAuthService()
        {
            return Instance;
        }

        public static Configuration GetConfiguration()
        {
            return AppConfig.Current();
        }
    }
}
