using System;
using System.Collections.Generic;

/// <summary>
/// The archive's record store, as ArchiveEngine uses it; BackupDatabase keeps it in SQLite.
/// </summary>
public interface IMailSink : IDisposable
{
    int GetCount(string name);
    IList<long> ListIds(int destination, string destFolder);
    bool TryLocate(int destination, string id, out int idDestination);
    ulong? GetUidOf(int destination);
    ulong? FindNextUid(int destination, int folderId);
    IList<SyncMarker> ListLabelItems(string folderFilter);
    void Rename(string nameFolder, string nameFolderDest, string destFolder);
    int CountMatching(int destFolder, string folder);
    int CountItems();
    int CountTotal();
    int CountLabel(string statement);
    DateTime? GetTimestamp(string folderName);
    void Delete(string folderName);
    IList<StoredItem> ListQueries(FolderNode node);
    void RemoveItem(string script);
    int Relabel(int folderId, int size, string messageId, string fileName);
    IList<MailboxNode> ListFolderItems(string folderFilter);
    void SetUid(int account, ulong uid);
    void UpdateSize(int account, int mail, ulong uid);
    void InsertMessage(int mailId, int mailFolder, string fileName, int size, string contentId, string storagePath);
    IList<MessageAttachments.AttachmentPart> ListKeys(StoredItem item);
    int TryGetCount(string folderName, out int rowId);
    int TryGetSize(string folderName, out int rowId);
    int Insert(ProcessingRecord record);
    IEnumerable<ProcessingRecord> ListAllMessages();
}
