namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
  /// <summary>
  /// Base of the stored settings.
  /// </summary>
  public abstract class ConfigurationBase
  {
  }

  /// <summary>
  /// A settings section that lists its own problems; an empty list means none.
  /// </summary>
  public interface IErrorReporter
  {
    System.Collections.Generic.IList<string> CheckForErrors();
  }

  /// <summary>
  /// Proxy settings section; it holds no values.
  /// </summary>
  public class ProxySettings
  {
  }

  /// <summary>
  /// Logging thresholds, valued as log4net levels; "no log" is Int32.MaxValue.
  /// </summary>
  public enum LoggingLevel
  {
    Debug     = 30000,
    High      = 40000,
    Technical = 50000,
    Low       = 60000,
    Error     = 70000
  }
}
