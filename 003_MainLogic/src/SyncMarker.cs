/// <summary>
/// Keyed record holding a count, a total size and an optional last-sync time.
/// </summary>
public class SyncMarker {
    public string Key { get; set; }
    public int MessageCount { get; set; }
    public long TotalSize { get; set; }
    public System.Nullable<System.DateTime> LastSync { get; set; }
}
