/*
 * Declares what callers can do with the archive: look up mailbox, folder and message ids, track
 * message UIDs and the last sync time, and export messages. It also locates attachment files,
 * reads and raises the archive version, runs SQL and records backup runs.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The archive as the backup, the restore, the upgrade tasks and the program use it; ArchiveEngine
/// is the archive.
/// </summary>
public interface IMailArchive : IDisposable
{
    int GetMailboxId(string mailboxName);
    /// <summary>
    /// Follows the Try pattern: the bool tells whether a message was found, and messageId carries
    /// its id.
    /// </summary>
    bool TryFindMessage(int folderId, string name, out int messageId);
    /// <summary>
    /// The nullable result allows for a folder with no UID stored.
    /// </summary>
    ulong? GetLastUid(int folderId);
    ulong? GetMessageUid(int messageId, int folderId);
    int IncrementVersion();
    MailboxNode GetFolder(string name);
    IEnumerable<MailboxNode> ListFolders();
    int ExecuteStatement(string statement);
    DateTime? GetLastSyncTime(string name);
    void MarkSynchronized(string mailboxName);
    int GetFolderId(int mailboxId, string name);
    void AddMessageUid(int messageId, int folderId, ulong uid);
    IEnumerable<MessageAttachments> FetchMessageInfos(FolderNode folder, out int total);
    int GetVersion();
    /// <summary>
    /// Gives two results: the returned string, and the exported size through size.
    /// </summary>
    string ExportMessage(string folderName, int folderId, MimeKit.MimeMessage message, ulong uid, out int size);
    void RunScript(string script);
    ProcessingRecord StartFullRun(string mailboxName);
    ProcessingRecord StartIncrementalRun(string mailboxName);
    /// <summary>
    /// Takes a ProcessingRecord, the type that StartFullRun and StartIncrementalRun return.
    /// </summary>
    void EndRun(ProcessingRecord record);
    IEnumerable<ProcessingRecord> ListRuns();
    IEnumerable<ProcessingRecord> ListRunsOf(string mailboxName);
    void GetAttachmentPaths(MessageAttachments.AttachmentPart part, out string headersPath, out string contentPath);
}
