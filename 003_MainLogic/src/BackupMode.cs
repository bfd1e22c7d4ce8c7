/// <summary>
/// How a backup run was made; the values are those of SyncOptions.SyncMode.
/// </summary>
public enum BackupMode
{
  Unspecified  = 0,
  Full         = 1,
  Incremental  = 2,
  Differential = 3
}
