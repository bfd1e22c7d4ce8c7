namespace SelroNix.GoogleApps.GMailBackup.MainLogic.DataEngine.DataItems
{
  /// <summary>
  /// Why a backup run ended; a run that has not ended yet is Unknown.
  /// </summary>
  public enum StopReason
  {
    Unknown,
    Completed,
    Cancelled,
    Failed
  }
}
