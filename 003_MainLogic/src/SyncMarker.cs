public class SyncMarker {
    public string Key { get; set; }
    public int Version { get; set; }
    public long Offset { get; set; }
    public System.Nullable<System.DateTime> LastSync { get; set; }
}
