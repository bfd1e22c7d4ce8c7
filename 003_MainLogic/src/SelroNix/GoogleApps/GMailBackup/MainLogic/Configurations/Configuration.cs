/*
 * Holds the application's settings as an object that XmlSerializer can read and write, along with
 * fixed names and paths under the user's LocalApplicationData folder. The public constructor fills
 * every section with defaults, so XML loaded over it only replaces the elements it contains.
 * PrepareForUse turns the stored encrypted password and refresh token into plain fields, and
 * PrepareForSave does the reverse before persisting. CheckForErrors and GetCurrentEmail look only
 * at the account section chosen by UsedAccount. Save hands the instance to the store returned by
 * ConfigurationProvider.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
    [Obfuscation]
    public class Configuration : ConfigurationBase
    {
        [Obfuscation]
        public enum UsedAccountType
        {
            SingleUser,
            InstalledApplications,
            Domain
        }

        /// <summary>
        /// The last three names are aliases, so there are six names but only three values:
        /// LocalFileSettings equals Default, RemoteFileSettings equals Fallback and
        /// ConfigFileSettings equals Custom.
        /// </summary>
        public enum ConfigurationScope
        {
            Default,
            Fallback,
            Custom,
            LocalFileSettings = Default,
            RemoteFileSettings = Fallback,
            ConfigFileSettings = Custom
        }

        public static String LogFilesDirectory;
        public static String SettingsDirectory;

        /// <summary>
        /// SettingsDirectory must be set before the two file names, because they are built from it.
        /// Example: LocalApplicationData\PrivaLix\GMail Backup\settigns\Settings.xml.
        /// </summary>
        static Configuration()
        {
            // ApplicationHomeDir is LocalApplicationData combined with ApplicationGroup and then
            // ApplicationName, so both directories sit side by side under it.
            LogFilesDirectory = Path.Combine( ApplicationHomeDir,  "logs" );
            SettingsDirectory = Path.Combine( ApplicationHomeDir , "settigns" );
            DefaultConfigurationFileName = Path.Combine(SettingsDirectory , "Settings.xml");
            DefaultLicenseFileName = Path.Combine(SettingsDirectory , "license.xml");
        }

        
        /// <summary>
        /// The serializer writes this property as a "Logging" element and maps that element to the
        /// Log4NetConfiguration type.
        /// </summary>
        [XmlElement("Logging" , typeof(Log4NetConfiguration))]
        public LoggingParams LoggingParams { get; set; }

        public ImapEndPoint ImapEndPoint { get; set; }

        public ProxySettings Proxy { get; set; }

        [XmlElement("DataEngine")]
        public DataEngineConfiguration DataEngineConfiguration { get; set; }

        public UsedAccountType UsedAccount { get; set; }

        public DomainConfiguration DomainConfiguration { get; set; }

        public SingleUserAccount UserAccount { get; set; }

        public InstalledApplicationConfiguration InstalledApplicationConfiguration { get; set; }

        /// <summary>
        /// XmlSerializer ignores static members, so these file names are never stored in the
        /// settings file itself.
        /// </summary>
        public static String DefaultConfigurationFileName { get; set; }
        public static String DefaultLicenseFileName { get; set; }

        /// <summary>
        /// This has a getter only, so XmlSerializer skips it and the value is always the fixed
        /// folder name.
        /// </summary>
        public String RestorationTargetFolder
        {
            get { return "PrivaLixRestore"; }
        }
        public static String ApplicationGroupDir
        {
            get
            {
                String home = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(home, ApplicationGroup);
            }
        }
        public static String ApplicationHomeDir
        {
            get
            {
                String home = ApplicationGroupDir;
                return Path.Combine(home, ApplicationName);
            }
        }
        public static String ApplicationGroup
        {
            get
            {
                return  "PrivaLix";
            }
        }
        public static String ApplicationName
        {
            get { return "GMail Backup"; }
        }

        public static String LicenseProductName
        {
            get { return "PrivaLix GMail Backup"; }
        }

        public static String ApplicationVersion
        {
            get
            {
                // This reads the file version from the executing assembly's file on every access,
                // with no caching.
                return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            }
        }
        /// <summary>
        /// Returns the address from the configuration that matches UsedAccount. For example, with
        /// Domain it returns DomainAdminEmail. It returns an empty string if that section is null
        /// or UsedAccount holds an undefined value.
        /// </summary>
        public String GetCurrentEmail()
        {
            switch (UsedAccount)
            {
                case UsedAccountType.Domain:
                    if (DomainConfiguration == null)
                        return String.Empty;
                    return DomainConfiguration.DomainAdminEmail;
                case UsedAccountType.InstalledApplications:
                    if (InstalledApplicationConfiguration == null)
                        return String.Empty;
                    return InstalledApplicationConfiguration.EMail;
                case UsedAccountType.SingleUser:
                    if (UserAccount == null)
                        return String.Empty;
                    return UserAccount.EMail;
                default:
                    return String.Empty;

            }
        }
        /// <summary>
        /// Gathers messages from the IMAP endpoint, the data engine and only the active account
        /// section. None of these is checked for null, so all of them must be set, as Initialize
        /// sets them.
        /// </summary>
        public IList<String> CheckForErrors()
        {
            List<string> result = new List<String>();
            result.AddRange(ImapEndPoint.CheckForErrors());

            result.AddRange(DataEngineConfiguration.CheckForErrors());

            switch (UsedAccount)
            {
                case UsedAccountType.Domain:
                    result.AddRange(DomainConfiguration.CheckForErrors());
                    break;
                case UsedAccountType.SingleUser:
                    result.AddRange(UserAccount.CheckForErrors());
                    break;
                case UsedAccountType.InstalledApplications:
                    result.AddRange(InstalledApplicationConfiguration.CheckForErrors());
                    break;
                default:
                    {
                        // Reached only when UsedAccount holds a value outside the enum, such as a
                        // cast integer.
                        throw new NotImplementedException();
                    }
            }

            return result;
        }

        /// <summary>
        /// The store is fetched again on every call, and the whole instance is passed to it.
        /// </summary>
        public void Save()
        {
            ConfigurationStore configurationStore = ConfigurationProvider.GetConfigurationStore();
            configurationStore.Save(this);
        }

        public event EventHandler ConfigurationChanged;

        /// <summary>
        /// With false, every property stays at its default: the references are null and UsedAccount
        /// is 0, which is SingleUser.
        /// </summary>
        internal Configuration(Boolean p_initialize)
        {
            if (p_initialize)
                Initialize();
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor and calls it, so a
        /// deserialized object starts from the defaults below.
        /// </summary>
        public Configuration()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Every account section is created here, even though only one is active. This lets
            // later calls that dereference them work whichever mode is selected.
            LoggingParams = ConfigurationHelper.CreateLogConfiguration();
            DomainConfiguration = new DomainConfiguration();


            Proxy = new ProxySettings();

            ImapEndPoint imapEndPoint = new ImapEndPoint();
            imapEndPoint.Host = ConfigurationHelper.DefaultImapHost;
            imapEndPoint.Port = ConfigurationHelper.DefaultImapPort;
            imapEndPoint.UseSSL = ConfigurationHelper.DefaultImapUseSsl;
            ImapEndPoint = imapEndPoint;

            // The database path is derived with the LocalFileSettings scope, which is the same
            // value as Default.
            String dataDir = Path.Combine(ApplicationHomeDir, @"Data");
            String databasePath = ConfigurationHelper.CombineDatabasePath(dataDir, ConfigurationScope.LocalFileSettings);

            DataEngineConfiguration dataEngineConfiguration = new DataEngineConfiguration();
            dataEngineConfiguration.DataFolder = dataDir;
            dataEngineConfiguration.ConnectionString =ConfigurationHelper.GetConnectionString(databasePath);
            DataEngineConfiguration = dataEngineConfiguration;

            UserAccount = new SingleUserAccount();

            InstalledApplicationConfiguration installedApplicationConfiguration = new InstalledApplicationConfiguration();
            installedApplicationConfiguration.ClientId = "YOUR_CLIENT_ID.apps.googleusercontent.com";
            installedApplicationConfiguration.ClientSecret = "YOUR_CLIENT_SECRET";
            InstalledApplicationConfiguration = installedApplicationConfiguration;

            // New configurations default to the installed-application account mode.
            UsedAccount = UsedAccountType.InstalledApplications;
        }

        /// <summary>
        /// Call this after loading. The client id and secret are reset to the fixed values whatever
        /// the file contained. UserAccount and InstalledApplicationConfiguration must be non-null.
        /// </summary>
        internal void PrepareForUse()
        {
            InstalledApplicationConfiguration.ClientId = "YOUR_CLIENT_ID.apps.googleusercontent.com";
            InstalledApplicationConfiguration.ClientSecret = "YOUR_CLIENT_SECRET";

            // An empty or missing encrypted value gives an empty password without calling
            // DecryptString.
            if (String.IsNullOrEmpty(UserAccount.EncryptedPassword))
                UserAccount.Password = String.Empty;
            else
                UserAccount.Password = CryptoHelper.DecryptString(UserAccount.EncryptedPassword, CryptoHelper.Name);

            // Only the installed-application mode has a token to decrypt; the Domain and
            // SingleUser cases do nothing.
            switch (UsedAccount)
            {
                case UsedAccountType.Domain:
                    {
                        break;
                    }
                case UsedAccountType.SingleUser:
                    {
                        break;
                    }
                case UsedAccountType.InstalledApplications:
                    {
                        if (String.IsNullOrEmpty(InstalledApplicationConfiguration.RefreshTokenEncrypted))
                            InstalledApplicationConfiguration.RefreshToken = String.Empty;
                        else

                            InstalledApplicationConfiguration.RefreshToken =
                                CryptoHelper.DecryptString(InstalledApplicationConfiguration.RefreshTokenEncrypted , CryptoHelper.Name);

                        break;
                    }
            }

        }

        /// <summary>
        /// Mirror of PrepareForUse, to be called before persisting. The password is always
        /// re-encrypted, but the refresh token is encrypted only in InstalledApplications mode. In
        /// other modes RefreshTokenEncrypted keeps whatever value it already had.
        /// </summary>
        internal void PrepareForSave()
        {
            if (String.IsNullOrEmpty(UserAccount.Password))
                UserAccount.EncryptedPassword = String.Empty;
            else
                UserAccount.EncryptedPassword = CryptoHelper.EncryptString(UserAccount.Password, CryptoHelper.Name);

           
            switch (UsedAccount)
            {
                case UsedAccountType.Domain:
                    {
                        break;
                    }
                case UsedAccountType.SingleUser:
                    {
                        break;
                    }
                case UsedAccountType.InstalledApplications:
                    {
                        if (String.IsNullOrEmpty(InstalledApplicationConfiguration.RefreshToken))
                            InstalledApplicationConfiguration.RefreshTokenEncrypted = String.Empty;
                        else

                            InstalledApplicationConfiguration.RefreshTokenEncrypted =
                                CryptoHelper.EncryptString(InstalledApplicationConfiguration.RefreshToken, CryptoHelper.Name);

                        break;
                    }
            }


        }

        internal void OnConfigurationChanged()
        {
            // Without subscribers the event field is null, so the check prevents a
            // NullReferenceException.
            if(ConfigurationChanged!=null)
                ConfigurationChanged(this, new EventArgs());
        }

        /// <summary>
        /// A fixed constant. It does not depend on any loaded setting.
        /// </summary>
        public static int GetMinimumDBVersion()
        {
            return 3;
        }
    }

}
