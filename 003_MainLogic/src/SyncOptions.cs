/// <summary>
/// Plain settings for one synchronization: account, port, folder, SSL, filter, output path and
/// mode.
/// </summary>
public class SyncOptions
{
  public bool IsEnabled
  { get; set; }

  public bool IsPaused
  { get; set; }

  public string UserName
  { get; set; }

  public int Port
  { get; set; }

  public string FolderName
  { get; set; }

  public bool UseSsl
  { get; set; }

  public string FilterQuery
  { get; set; }

  public string OutputPath
  { get; set; }

  public SyncMode Mode
  { get; set; }

  /// <summary>
  /// Unspecified is 0, so a new SyncOptions starts with Mode set to Unspecified.
  /// </summary>
  public enum SyncMode
  {
    Unspecified  = 0,
    Full         = 1,
    Incremental  = 2,
    Differential = 3
  }
}
