/// <summary>
/// Archives downloaded messages by pairing a configured store, which keeps mailbox, folder,
/// message, UID, attachment and run rows, with an AttachmentStore that writes files under the data
/// folder. ExportMessage serializes a MimeMessage, strips top-level attachment parts, writes the
/// rest to a file, inserts the message row, advances the folder's last UID, and then saves each
/// selected part with its own row. GetMailboxId must run for an id before messages are exported
/// under it, because it registers the directory that file writes look up. FetchMessageInfos reads
/// messages back lazily as headers plus attachment lists. Most other members forward straight to
/// the store.
/// </summary>
public class ArchiveEngine : IMailArchive, System.IDisposable {
    protected readonly SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations.DataEngineConfiguration configuration;
    protected readonly AttachmentStore attachments;
    protected readonly IMailSink store;
    /// <summary>
    /// Constructor
    /// </summary>
    public ArchiveEngine(SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations.DataEngineConfiguration configuration) {
        this.configuration = configuration;
        attachments = new AttachmentStore(this.configuration);
        store = ConfigurationHelper.CreateDataEngine(this.configuration, SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations.Configuration.ConfigurationScope.RemoteFileSettings);
    }
    public int GetMailboxId(string folderName) {
        // Returns the existing id or inserts a new mailbox, then registers its data directory.
        // Until this has run for an id, exporting under that id fails inside AttachmentStore.
        // Repeat calls keep the first directory.
        int folderId = store.GetOrInsertMailbox(folderName);
        //then add it to folder id
        attachments.RegisterFolder(folderName, folderId);
        return folderId;
    }

    public System.Collections.Generic.IList<long> ListMessageIds(int folderId, string name) {
        return store.ListIds(folderId, name);
    }

    public bool TryFindMessage(int folderId, string name, out int messageId) {
        return store.TryLocate(folderId, name, out messageId);
    }

    /// <summary>
    /// Links the message to the UID, then moves the folder's stored last UID forward only when the
    /// new UID is larger or none is stored yet.
    /// </summary>
    public void UpdateProgress(int folderId, string name, ulong uid, int messageId) {
        // The value named count is a folder id: GetOrInsertFolder resolves the subfolder name
        // under the given mailbox id, and every later call here uses that id.
        int count = GetFolderId(folderId, name);
        store.InsertMessageUid(count, messageId, uid);
        System.Nullable<ulong> lastUid = store.GetLastUid(count);
        // Example: with a stored last UID of 100, uid 120 stores 120, while uid 90 leaves 100.
        if (!lastUid.HasValue || lastUid.Value < uid) {
            SaveFolderSize(count, uid);
        }
    }
    public System.Nullable<ulong> GetLastUid(int folderId) {
        return store.GetLastUid(folderId);
    }

    public System.Nullable<ulong> GetMessageUid(int messageId, int folderId) {
        return store.GetMessageUid(messageId, folderId);
    }

    public void MoveMessage(string source, string target, string name) {
        store.UpdateMessageFile(source, target, name);
    }

    public int IncrementVersion() {
        return store.IncrementVersion();
    }

    public System.Collections.Generic.IList<SyncMarker> ListLabels(string key) {
        return store.ListLabelItems(key);
    }
    public SyncMarker FindLabel(string key) {
        System.Collections.Generic.IList<SyncMarker> labels = ListLabels(key);
        // When no row matches, a fresh marker that holds only the key is returned instead of null.
        if (labels.Count == 0) {
            return new SyncMarker { Key = key };
        }
        return labels[0];
    }
    public MailboxNode GetFolder(string name) {
        System.Collections.Generic.IList<MailboxNode> folders = store.ListFolderItems(name);
        if (folders.Count != 0) {
            return folders[0];
        }return null;
    }

    public System.Collections.Generic.IEnumerable<MailboxNode> ListFolders() {
        return store.ListFolderItems(string.Empty);
    }
    public int ExecuteStatement(string statement) {
        return store.ExecuteStatement(statement);
    }

    public System.Nullable<System.DateTime> GetLastSyncTime(string name) {
        return store.GetTimestamp(name);
    }

    public void MarkSynchronized(string name) {
        store.MarkSynchronized(name);
    }

    public int GetFolderId(int folderId, string name) {
        return store.GetOrInsertFolder(folderId, name);
    }

    public void AddMessageUid(int messageId, int folderId, ulong uid) {
        store.InsertMessageUid(folderId, messageId, uid);
    }

    public long GetFreeSpace() {
        // Free disk space on the data drive; -1 on failure.
        return attachments.GetFreeSpace();
    }

    /// <summary>
    /// Get downloaded messages
    /// </summary>
    public System.Collections.Generic.IEnumerable<MessageAttachments> FetchMessageInfos(FolderNode folder, out int total) {
        //Get downloaded messages info
        System.Collections.Generic.IList<StoredItem> items = store.ListStoredItems(folder);
        //Do the total messages
        total = items.Count;
        //create the messages
        return EnumerateArchives(items);
    }

    public int GetVersion() {
        return store.GetVersion();
    }

    /// <summary>
    /// COnstruct the email 
    /// </summary>
    /// <returns>stored file name</returns>
    public string ExportMessage(string folderName, int folderId, MimeKit.MimeMessage message, ulong uid, out int size) {
        // Returns the path of the stored message file. The size output gets the full serialized
        // length including attachments, not the length of the file written.
        AppLog.LogDebug(string.Format(Resources.LogStrings.ExportingMessageFormat(), message.MessageId));
        //Handling attachment
        System.Collections.Generic.IList<MimeKit.MimeEntity> parts = AttachmentSelector.GetAttachments(message);
        byte[] data;
        int count = 0;
        //We need to separate the stream to be able to 
        //store the email after removing the attachments
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
            //store info in the memory stream
            message.WriteTo(stream, default(System.Threading.CancellationToken));
            size = (int)stream.Length;
            count = size;
            //if there's attachment
            if (parts.Count != 0) {
                //Extract the body
                MimeKit.Multipart body = (MimeKit.Multipart)message.Body;
                //then remove the attachments
                MimeKit.MimePart part;
                // Only MimePart entries marked as attachments leave the body. Inline parts with a
                // file name and attached MessagePart entries stay in the stored message, yet all
                // selected entries still get attachment rows.
                foreach (MimeKit.MimeEntity entity in parts) {
                    part = entity as MimeKit.MimePart;
                    if (part != null && part.IsAttachment) {
                        body.Remove(entity);
                    }
                }
                //Reset the stream
                stream.Seek(0L, System.IO.SeekOrigin.Begin);
                // Truncation is needed because the stripped message is shorter, and otherwise the
                // tail of the first serialization would stay in the stream.
                stream.SetLength(0L);
                //Store the updated message
                message.WriteTo(stream, default(System.Threading.CancellationToken));
            }
            //Extract info from the stream
            data = stream.GetBuffer();
            // GetBuffer returns the whole internal array, which can be longer than the content, so
            // count carries the real length. Example: 50,000 bytes before stripping and 8,000
            // after gives size 50,000 and count 8,000.
            count = (int)stream.Length;
        }
        string fileName;
        int messageId;
        string error;
        //insert info to database
        try {
            // The order is message file, message row, UID progress, then attachment rows, which
            // need the new message id and the file path.
            messageId = SaveMessageFile(folderId, folderName, data, size, count, message.MessageId, uid, out fileName);
            if (parts.Count != 0) {
                SaveAttachmentEntries(parts, messageId, fileName);
            }
        } catch (System.Exception ex) {
            string format = Resources.LogStrings.StoreMessageErrorFormat();
            object[] args = new object[5];
            args[0] = folderId;
            args[1] = folderName;
            args[2] = size;
            args[3] = message.MessageId;
            args[4] = uid;
            error = string.Format(format, args);
            // Logs the folder, size, message id and UID, then rethrows the original exception
            // unchanged.
            AppLog.LogErrorException(error, ex);throw;
        }return fileName;
    }

    public void RunScript(string script) {
        store.RunScript(script);
    }

    public ProcessingRecord StartFullRun(string mailboxName) {
        int runId;
        // Throws unless the store reports exactly one row. The record carries the new run id and
        // StopReason.Unknown, and StartIncrementalRun follows the same contract.
        int found = store.StartFullRun(mailboxName, out runId);if (found != 1) {
            throw new System.InvalidOperationException();
        }
        return new ProcessingRecord { MailboxName = mailboxName, Reason = SelroNix.GoogleApps.GMailBackup.MainLogic.DataEngine.DataItems.StopReason.Unknown, RunId = runId };
    }

    public ProcessingRecord StartIncrementalRun(string mailboxName) {
        int runId;
        int found = store.StartIncrementalRun(mailboxName, out runId);if (found != 1) {
            throw new System.InvalidOperationException();
        }
        return new ProcessingRecord { MailboxName = mailboxName, Reason = SelroNix.GoogleApps.GMailBackup.MainLogic.DataEngine.DataItems.StopReason.Unknown, RunId = runId };
    }

    public void EndRun(ProcessingRecord record) {
        int inserted = store.EndRun(record);if (inserted != 1) {
            throw new System.InvalidOperationException(Resources.LogStrings.RunRecordNotStored());
        }
    }
    public System.Collections.Generic.IEnumerable<ProcessingRecord> ListRuns() {
        return store.ListRuns();
    }

    public System.Collections.Generic.IEnumerable<ProcessingRecord> ListRunsOf(string mailboxName) {
        // Filters in memory with a case-sensitive match on MailboxName, and the filter is only
        // evaluated when the result is enumerated.
        return System.Linq.Enumerable.Where(store.ListRuns(), record => record.MailboxName == mailboxName);
    }

    public void GetAttachmentPaths(MessageAttachments.AttachmentPart part, out string headersPath, out string contentPath) {
        attachments.GetArchivePaths(part, out headersPath, out contentPath);
    }
    public void Dispose() {
        store.Dispose();
    }

    #region Write Download Results
    /// <summary>
    /// Writes count bytes to disk but records the full size, then updates UID progress. Returns the
    /// new message id and the written path.
    /// </summary>
    protected int SaveMessageFile(int folderId, string subFolderName, byte[] data, int size, int count, string messageKey, ulong uid, out string fileName) {
        //Store the file in a new directory or in an existing directory
        attachments.SaveAttachment(folderId, subFolderName, data, count, uid, out fileName);
        // The file is written before the database row, so a failure in InsertMessage leaves an orphan
        // file.
        int messageId = store.InsertMessage(folderId, size, messageKey, fileName);
        //Update the messageSize
        //and The EmailSize count
        UpdateProgress(folderId, subFolderName, uid, messageId);
        return messageId;
    }
    protected void SaveFolderSize(int folderId, ulong uid) {
        // Stores uid as the folder's last UID, and UpdateProgress calls it only when the UID
        // advances.
        store.SetUid(folderId, uid);
    }
    #endregion
    /// <summary>
    /// Lazy iterator: attachment rows are queried and each message file is opened only during
    /// enumeration, so the store must not be disposed before then.
    /// </summary>
    public System.Collections.Generic.IEnumerable<MessageAttachments> EnumerateArchives(System.Collections.Generic.IList<StoredItem> items) {
        foreach (StoredItem item in items) {
            System.Collections.Generic.IList<MessageAttachments.AttachmentPart> parts = store.ListAttachments(item);
            yield return AttachmentStore.LoadMessage(item, parts);
        }
    }
    private void SaveAttachmentEntries(System.Collections.Generic.IList<MimeKit.MimeEntity> entries, int messageId, string fileName) {
        // Attachments go into a directory named after the message file plus a resource suffix.
        string folder = fileName + Resources.LogStrings.AttachmentsFolderSuffix();
        //Create attachment folder
        System.IO.Directory.CreateDirectory(folder);
        //store attachment info
        for (int index = 0; index < entries.Count; index++) {
            MimeKit.MimeEntity entry = entries[index];
            int size;
            string path;
            // The loop index names the saved files and is stored with each row. For non-attachment
            // parts, path is a content-id reference rather than a file.
            AttachmentStore.SaveEntry(entry, folder, index, out size, out path);
            store.InsertAttachment(messageId, index, entry.ContentDisposition.FileName, size, path, entry.ContentType.MediaType);
        }
    }
}
