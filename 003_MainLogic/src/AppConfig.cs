using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;

/// <summary>
/// The current configuration: the saved settings, loaded on first use and shared afterwards.
/// </summary>
public static class AppConfig
{
  private static Configuration s_current;

  public static Configuration Current()
  {
    return s_current ?? (s_current = ConfigurationProvider.GetConfigurationStore().Load());
  }
}

public static class ConfigurationProvider
{
  public static ConfigurationStore GetConfigurationStore()
  {
    return new ConfigurationXmlSaver();
  }
}
