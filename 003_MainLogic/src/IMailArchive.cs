using System;
using System.Collections.Generic;

/// <summary>
/// The archive as the backup, the restore, the upgrade tasks and the program use it; ArchiveEngine
/// is the archive.
/// </summary>
public interface IMailArchive : IDisposable
{
    int GetMessageCount(string folderName);
    bool TryFindMessage(int folderId, string name, out int messageId);
    ulong? GetLastUid(int folderId);
    ulong? GetNextUid(int folderId, int messageId);
    int CountAll();
    MailboxNode GetFolder(string name);
    IEnumerable<MailboxNode> ListFolders();
    int CountFolderItems(string name);
    DateTime? GetLastSyncTime(string name);
    void DeleteFolder(string name);
    int GetFolderCount(int folderId, string name);
    void UpdateMessageSize(int messageId, int folderId, ulong uid);
    IEnumerable<MessageAttachments> FetchMessageInfos(FolderNode folder, out int total);
    int CountPending();
    string ExportMessage(string folderName, int folderId, MimeKit.MimeMessage message, ulong uid, out int size);
    void CreateFolder(string name);
    ProcessingRecord GetMessage(string subject);
    ProcessingRecord LookupMessage(string subject);
    void StoreMessage(ProcessingRecord record);
    IEnumerable<ProcessingRecord> ListMessages();
    IEnumerable<ProcessingRecord> ListMessagesIn(string subject);
    void ResolveMessageKey(MessageAttachments.AttachmentPart part, out string headersPath, out string contentPath);
}
