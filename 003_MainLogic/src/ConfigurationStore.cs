/*
 * Abstract persistence contract: Save writes a Configuration and Load reads one back.
 */
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;

public abstract class ConfigurationStore
{
  protected ConfigurationStore()
  {
  }

  public abstract void Save( Configuration p_configuration );

  public abstract Configuration Load();
}
