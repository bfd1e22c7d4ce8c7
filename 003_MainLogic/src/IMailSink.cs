/*
 * Declares the record store under the archive: mailboxes, folders, messages and their UIDs, and
 * attachments. It also covers sync times, the archive version, raw SQL and run records.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The archive's record store, as ArchiveEngine uses it; BackupDatabase keeps it in SQLite.
/// </summary>
public interface IMailSink : IDisposable
{
    int GetOrInsertMailbox(string name);
    IList<long> ListIds(int destination, string destFolder);
    /// <summary>
    /// Follows the Try pattern: the bool tells whether a match was found, and idDestination carries
    /// its id.
    /// </summary>
    bool TryLocate(int destination, string id, out int idDestination);
    ulong? GetLastUid(int destination);
    ulong? GetMessageUid(int messageId, int folderId);
    IList<SyncMarker> ListLabelItems(string folderFilter);
    void UpdateMessageFile(string nameFolder, string nameFolderDest, string destFolder);
    int GetOrInsertFolder(int destFolder, string folder);
    int GetVersion();
    int IncrementVersion();
    int ExecuteStatement(string statement);
    DateTime? GetTimestamp(string folderName);
    void MarkSynchronized(string folderName);
    IList<StoredItem> ListStoredItems(FolderNode node);
    void RunScript(string script);
    int InsertMessage(int folderId, int size, string messageId, string fileName);
    IList<MailboxNode> ListFolderItems(string folderFilter);
    void SetUid(int account, ulong uid);
    void InsertMessageUid(int account, int mail, ulong uid);
    void InsertAttachment(int mailId, int mailFolder, string fileName, int size, string contentId, string storagePath);
    IList<MessageAttachments.AttachmentPart> ListAttachments(StoredItem item);
    /// <summary>
    /// Gives two values: the int result, and the new row's id through rowId. StartIncrementalRun
    /// has the same shape.
    /// </summary>
    int StartFullRun(string folderName, out int rowId);
    int StartIncrementalRun(string folderName, out int rowId);
    int EndRun(ProcessingRecord record);
    IEnumerable<ProcessingRecord> ListRuns();
}
