/*
 * Prepares and locates the application's files on disk. CreateInitialConfiguration builds the
 * folder tree, and only on first run creates a new archive database and returns a fresh
 * Configuration. The other helpers turn a data folder into a database path or a connection string,
 * build file-logging settings, copy a database file that sits beside the executable, and create
 * archive and sink engines. BackupConfiguration copies the configuration file to the first unused
 * numbered name. Every database path is a folder joined with DatabaseFileName.
 */
using System;
using System.IO;
using System.Reflection;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;

public static class ConfigurationHelper
{
  static public string DatabaseFileName => Resources.LogStrings.ArchiveFileName;
  static public int DefaultImapPort => 993;
  static public bool DefaultImapUseSsl => true;
  static public string DefaultImapHost => Resources.LogStrings.GmailImapHost;

  public static string GetExecutablePath()
  {
    // CodeBase is a URI, so its path part is taken and unescaped (%20 becomes a space). Forward
    // slashes then become backslashes, which gives a Windows file path.
    string codeBase = Assembly.GetExecutingAssembly().CodeBase;
    var uriBuilder  = new UriBuilder(codeBase);
    string path     = Uri.UnescapeDataString(uriBuilder.Path);

    return path.Replace('/', '\\');
  }

  /// <summary>
  /// Creates the folder tree, then returns a new configuration only when no archive database existed
  /// yet; returns null otherwise. The loader argument is not used here.
  /// </summary>
  static public Configuration CreateInitialConfiguration(ConfigurationStore p_loader)
  {
    string appGroupDir = Configuration.ApplicationGroupDir;

    var c = new Configuration(true);

    if (!Directory.Exists(appGroupDir))
      Directory.CreateDirectory(appGroupDir);

    if (!Directory.Exists(Configuration.ApplicationHomeDir))
      Directory.CreateDirectory(Configuration.ApplicationHomeDir);

    if (!Directory.Exists(Configuration.LogFilesDirectory))
      Directory.CreateDirectory(Configuration.LogFilesDirectory);

    if (!Directory.Exists(Configuration.SettingsDirectory))
      Directory.CreateDirectory(Configuration.SettingsDirectory);

    // The data folder has to exist before CreateDatabase writes the database file into it below.
    if (!Directory.Exists(c.DataEngineConfiguration.DataFolder))
      Directory.CreateDirectory(c.DataEngineConfiguration.DataFolder);


    var dataEngineConfiguration = c.DataEngineConfiguration;
    string databasePath = CombineDatabasePath(dataEngineConfiguration.DataFolder,
                                                Configuration.ConfigurationScope.LocalFileSettings);

    // An existing archive database means the repository is already set up, so nothing is written and
    // null is returned.
    if (!File.Exists(databasePath))
    {
      BackupDatabase.CreateDatabase(dataEngineConfiguration, databasePath);

      // This flag is not written to XML, so it marks the repository as new only for this in-memory
      // configuration.
      dataEngineConfiguration.RepositoryIsNewlyCreated = true;

      return c; // return only newly created configuration.
    }

    return null;
  }

  internal static Log4NetConfiguration CreateLogConfiguration()
  {
    return new Log4NetConfiguration
           {
             LoggingLevel        = LoggingLevel.Debug,
             LogAppenderConfig   = CreateFileAppender()
           };
  }

  public static FileAppender CreateFileAppender()
  {
    // 10485760 is 10 × 1024 × 1024. The log file goes in the log folder under ApplicationHomeDir.
    return new FileAppender
           {
             MaxFileSize   = 10485760L,
             FileName      = Path.Combine(Configuration.ApplicationHomeDir, Resources.LogStrings.LogFolderName, Resources.LogStrings.LogFileName),
             PatternLayout = Resources.LogStrings.PatternLayout
           };
  }

  public static void CopyDefaultConfiguration(string p_DestinationDirectory)
  {
    // The destination folder is not created here, unlike in CreateInitialConfiguration.
    if (!Directory.Exists(p_DestinationDirectory))
      throw new ArgumentException(Resources.LogStrings.DestinationDirectoryMissing);

    string destinationfile = CombineDatabasePath(p_DestinationDirectory, Configuration.ConfigurationScope.LocalFileSettings);

    // An existing archive database is never overwritten.
    if (!File.Exists(destinationfile))
    {
      // The source is the file of the same name in the executable's folder; File.Copy throws if
      // that file is missing.
      string executableFolder       = Path.GetDirectoryName(GetExecutablePath());
      string configurationFileName  = Path.Combine(executableFolder, DatabaseFileName);
      File.Copy(configurationFileName, destinationfile);
    }
  }

  public static string ResolveConfigurationPath( string p_dataFolder, Configuration.ConfigurationScope p_storage = Configuration.ConfigurationScope.LocalFileSettings)
  {
    string filePath = CombineDatabasePath(p_dataFolder, p_storage);
    // GetSettingsFileReference_unsafe receives the combined database file path, not the bare
    // folder.
    string res      = GetSettingsFileReference_unsafe(filePath, p_storage);

    return res;
  }

  internal static string CombineDatabasePath( string p_dataFolder, Configuration.ConfigurationScope storage = Configuration.ConfigurationScope.LocalFileSettings)
  {
    string databasePath = Path.Combine(p_dataFolder, DatabaseFileName);

    return databasePath;
  }

  static private string GetSettingsFileReference_unsafe( string p_dataFolder, Configuration.ConfigurationScope p_storage)
  {
    // Local scope formats the path with LocalSettingsPathFormat and remote scope asks
    // BackupDatabase for a connection string. ConfigFileSettings or any other value throws
    // NotImplementedException.
    switch (p_storage)
    {
      case Configuration.ConfigurationScope.LocalFileSettings:
        return string.Format(Resources.LogStrings.LocalSettingsPathFormat, p_dataFolder);

      case Configuration.ConfigurationScope.RemoteFileSettings:
        return BackupDatabase.BuildConnectionString(p_dataFolder);

      case Configuration.ConfigurationScope.ConfigFileSettings:
      default:
        throw new NotImplementedException();
    }
  }

  static internal string GetConnectionString( string p_dataFolder)
  {
    // Unlike ResolveConfigurationPath, this passes the argument on as given, without
    // DatabaseFileName appended.
    return GetSettingsFileReference_unsafe(p_dataFolder, Configuration.ConfigurationScope.RemoteFileSettings);
  }

  public static IMailArchive CreateDataStore(DataEngineConfiguration p_dataEngineConfiguration)
  {
    // Each call returns a new ArchiveEngine; nothing is cached.
    return new ArchiveEngine( p_dataEngineConfiguration );
  }

  internal static IMailSink CreateDataEngine(DataEngineConfiguration p_dataEngineConfiguration, Configuration.ConfigurationScope p_storage = Configuration.ConfigurationScope.RemoteFileSettings)
  {
    // Only RemoteFileSettings, the default, yields an engine. LocalFileSettings throws
    // NotSupportedException and other scopes throw NotImplementedException.
    switch (p_storage)
    {
      case Configuration.ConfigurationScope.LocalFileSettings:
        throw new NotSupportedException(Resources.LogStrings.LocalSettingsNotSupported);
      case Configuration.ConfigurationScope.RemoteFileSettings:
        return new BackupDatabase( p_dataEngineConfiguration );
      case Configuration.ConfigurationScope.ConfigFileSettings:
      default:
        throw new NotImplementedException();
    }
  }

  public static void BackupConfiguration()
  {
    try
    {
      int fileNameCounter = 0;
      string fileName;
      // The counter tries 0, 1, 2 and so on. If the names ending in 0 and 1 already exist, the
      // copy goes to the name ending in 2.
      do
      {
        string baseFileName = Configuration.DefaultConfigurationFileName;

        fileName = baseFileName + Resources.LogStrings.BackupFileInfix + fileNameCounter + Resources.LogStrings.BackupFileExtension;
        fileNameCounter++;
      }
      while (File.Exists(fileName));

      File.Copy(Configuration.DefaultConfigurationFileName, fileName);
    }
    catch (Exception p_exception)
    {
      // Copy errors are logged, and an error while logging is swallowed, so no exception reaches
      // the caller.
      try
      {
        AppLog.LogErrorException(Resources.LogStrings.BackupFailed, p_exception);
      }
      catch (Exception)
      {
      }
    }
  }
} // class
