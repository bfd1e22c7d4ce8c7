/*
 * Exercises the mail archive through IMailArchive instances built from the test configuration. It
 * covers exporting and finding a message, browsing and rebuilding it, saving its attachments under
 * each clash action, run history and sync time, SQL scripts spread over lines, and the upgrade
 * tasks. Each test makes its own archive with Archive() and disposes it at the end. Message()
 * supplies every test with the same multipart message: one plain text body, one base64 attachment
 * and one inline image, so both kinds of attached part are always handled.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using SelroNix.GoogleApps.GMailBackup.MainLogic.DataEngine.DataItems;
using Xunit;

public class ArchiveTests
{
    static MimeMessage Message(string messageId)
    {
        var attachment = new MimePart("text", "plain") { FileName = "report.txt", Content = new MimeContent(new MemoryStream(Encoding.ASCII.GetBytes("report body"))), ContentTransferEncoding = ContentEncoding.Base64 };
        // The inline image has a content id and an inline disposition, so it counts as an
        // attachment in the archive's list but not in MimeKit's Attachments, which yields only
        // parts whose disposition is attachment.
        var inline = new MimePart("image", "png") { FileName = "logo.png", ContentId = "logo@example.com", Content = new MimeContent(new MemoryStream(new byte[] { 1, 2, 3 })) };
        inline.ContentDisposition.Disposition = ContentDisposition.Inline;
        var body = new Multipart("mixed") { new TextPart("plain") { Text = "Hello there" }, attachment, inline };
        var message = new MimeMessage { MessageId = messageId, Subject = "Report " + messageId, Date = new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero), Body = body };
        message.From.Add(new MailboxAddress("Ann", "ann@example.com"));
        message.To.Add(new MailboxAddress("Bob", "bob@example.com"));
        return message;
    }

    static IMailArchive Archive()
    {
        return ConfigurationHelper.CreateDataStore(TestArchive.Configuration().DataEngineConfiguration);
    }

    [Fact]
    public void ExportedMessageIsStoredApartFromItsAttachmentsAndFoundAgain()
    {
        using (IMailArchive archive = Archive())
        {
            int account = archive.GetMailboxId("export@example.com");
            int size;
            // Exports under UID 7 and returns the path of the stored message file.
            string file = archive.ExportMessage("INBOX", account, Message("m1@example.com"), 7, out size);

            string stored = File.ReadAllText(file);
            Assert.Contains("Hello there", stored);
            Assert.DoesNotContain("cmVwb3J0IGJvZHk=", stored);
            // The test expects the attachments in a folder named after the message file plus
            // AttachmentsSuffix, the first one stored as 000 with its own extension and its
            // headers in 000.headers.
            Assert.Equal("report body", File.ReadAllText(Path.Combine(file + AttachmentStore.AttachmentsSuffix, "000.txt")));
            Assert.Contains("report.txt", File.ReadAllText(Path.Combine(file + AttachmentStore.AttachmentsSuffix, "000.headers")));
            int messageId;
            Assert.True(archive.TryFindMessage(account, "m1@example.com", out messageId));
            Assert.False(archive.TryFindMessage(account, "other@example.com", out messageId));
            int folder = archive.GetFolderId(account, "INBOX");
            Assert.Equal(7UL, archive.GetLastUid(folder));

            // A later export with the lower UID 3 must leave the folder's last UID at 7, so the
            // last UID is expected never to go down.
            archive.ExportMessage("INBOX", account, Message("m0@example.com"), 3, out size);
            Assert.Equal(7UL, archive.GetLastUid(folder));
        }
    }

    [Fact]
    public void BrowsingListsFoldersMessagesAndRebuildsAMessage()
    {
        using (IMailArchive archive = Archive())
        {
            int account = archive.GetMailboxId("browse@example.com");
            int size;
            archive.ExportMessage("Work", account, Message("b1@example.com"), 1, out size);

            // The mailbox node takes the account address as its name, and its only child is the
            // one folder exported to.
            MailboxNode mailbox = archive.ListFolders().Single(m => m.Name == "browse@example.com");
            FolderNode work = mailbox.Children.Single();
            int total;
            MessageAttachments info = archive.FetchMessageInfos(work, out total).Single();

            Assert.Equal("Work", work.Name);
            Assert.Equal(1, total);
            Assert.Equal("\"Ann\" <ann@example.com>", info.FromAddress);
            Assert.Equal("Report b1@example.com", info.Subject);
            // Both parts are listed here in message order, the inline logo included.
            Assert.Equal(new[] { "report.txt", "logo.png" }, info.Attachments.Select(a => a.FileName).ToArray());
            MimeMessage rebuilt = new MessageAppender(archive, null).BuildMessage(info);
            var content = new MemoryStream();
            ((MimePart)rebuilt.Attachments.Single()).Content.DecodeTo(content);
            Assert.Equal("report body", Encoding.ASCII.GetString(content.ToArray()));
            // Fetching at the mailbox level also finds the message, so a mailbox node gathers the
            // messages of its folders.
            Assert.Equal(1, archive.FetchMessageInfos(mailbox, out total).Count());
        }
    }

    [Fact]
    public void AttachmentsAreSavedWithTheChosenActionOnClashes()
    {
        // A fresh folder per run, seeded with report.txt so the first save already clashes on that
        // name.
        string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(target);
        File.WriteAllText(Path.Combine(target, "report.txt"), "older");
        using (IMailArchive archive = Archive())
        {
            int account = archive.GetMailboxId("save@example.com");
            int size;
            archive.ExportMessage("INBOX", account, Message("s1@example.com"), 1, out size);
            int total;
            MessageAttachments info = archive.FetchMessageInfos(archive.GetFolder("save@example.com"), out total).Single();

            // Skip keeps the older report.txt; logo.png has no clash yet and is written.
            info.SaveAttachments(target, (string name, out bool all) => { all = false; return MessageAttachments.ConflictAction.Skip; });
            Assert.Equal("older", File.ReadAllText(Path.Combine(target, "report.txt")));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(target, "logo.png")));

            // Now both names clash, so Rename writes each as name (1) plus extension.
            info.SaveAttachments(target, (string name, out bool all) => { all = false; return MessageAttachments.ConflictAction.Rename; });
            Assert.Equal("report body", File.ReadAllText(Path.Combine(target, "report (1).txt")));
            Assert.True(File.Exists(Path.Combine(target, "logo (1).png")));

            info.SaveAttachments(target, (string name, out bool all) => { all = false; return MessageAttachments.ConflictAction.Overwrite; });
            Assert.Equal("report body", File.ReadAllText(Path.Combine(target, "report.txt")));

            // With logo.png removed only report.txt clashes; Cancel on it must stop the save
            // before logo.png is written, so report.txt is expected to be handled first.
            File.Delete(Path.Combine(target, "logo.png"));
            info.SaveAttachments(target, (string name, out bool all) => { all = false; return MessageAttachments.ConflictAction.Cancel; });
            Assert.False(File.Exists(Path.Combine(target, "logo.png")));
            // With no clash handler and clashing names the save is expected to throw IOException.
            Assert.Throws<IOException>(() => info.SaveAttachments(target, null));
        }
    }

    [Fact]
    public void RunRecordsAndLastSyncTimeMakeTheHistory()
    {
        using (IMailArchive archive = Archive())
        {
            ProcessingRecord full = archive.StartFullRun("runs@example.com");
            // Started after the full run, so the history below is expected newest first.
            ProcessingRecord incremental = archive.StartIncrementalRun("runs@example.com");
            full.Bytes = 1234;
            full.Retries = 2;
            full.Reason = StopReason.Completed;
            // Ending a run is expected not to set the last sync time; only MarkSynchronized does.
            archive.EndRun(full);
            Assert.Null(archive.GetLastSyncTime("runs@example.com"));
            archive.MarkSynchronized("runs@example.com");

            ProcessingRecord[] history = archive.ListRunsOf("runs@example.com").ToArray();
            Assert.Equal(new[] { BackupMode.Incremental, BackupMode.Full }, history.Select(r => r.Kind).ToArray());
            // The incremental run is never ended, so it is expected to keep StopReason.Unknown and
            // an end time equal to its start.
            Assert.Equal(StopReason.Unknown, history[0].Reason);
            Assert.Equal(history[0].Started, history[0].Ended);
            Assert.Equal(1234L, history[1].Bytes);
            Assert.Equal(2, history[1].Retries);
            Assert.Equal(StopReason.Completed, history[1].Reason);
            Assert.True(history[1].Ended >= history[1].Started);
            Assert.True(DateTime.Now - archive.GetLastSyncTime("runs@example.com").Value < TimeSpan.FromMinutes(1));
            // Ending a run id the archive never issued is expected to throw
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => archive.EndRun(new ProcessingRecord { RunId = -1 }));
        }
    }

    [Fact]
    public void ScriptsRunStatementsSpreadOverLines()
    {
        // Each statement is split over two lines, so the runner has to join lines until a
        // semicolon ends the statement.
        string script = string.Join(Environment.NewLine, "CREATE TEMP TABLE Probe", "(a INT);", "INSERT INTO Probe", "VALUES (1);");
        using (IMailArchive archive = Archive())
            archive.RunScript(script);
        // A second run on a separate in-memory database, where the inserted row can be read back;
        // TEMP tables exist only on the connection that made them.
        using (var connection = new SQLiteConnection("Data Source=:memory:"))
        {
            connection.Open();
            new SqliteStatementRunner(connection).RunScriptStream(new MemoryStream(Encoding.ASCII.GetBytes(script)));
            Assert.Equal(1, Convert.ToInt32(new SQLiteCommand("SELECT a FROM Probe", connection).ExecuteScalar()));
        }
    }

    [Fact]
    public void UpgradeTasksRunInOrderWithProgress()
    {
        using (IMailArchive archive = Archive())
        {
            int version = archive.GetVersion();
            var writer = new TaskBase.TaskWriter();
            int changes = 0;
            writer.Changed += (s, e) => changes++;

            var tasks = TaskBase.CreateAll(archive);
            foreach (TaskBase task in tasks)
                task.Execute(writer);

            // Five tasks in ascending Order; the version rising by only 4 means one of them is
            // expected not to change it.
            Assert.Equal(new[] { 1, 3, 4, 5, int.MaxValue }, tasks.Select(t => t.Order).ToArray());
            Assert.Equal(version + 4, archive.GetVersion());
            // The writer's final state is a maximum of 30 with text 29, and more than 60 Changed
            // events are expected over the whole run.
            Assert.Equal(30, writer.Maximum);
            Assert.Equal("29", writer.Text);
            Assert.True(changes > 60);
        }
    }
}
