/*
 * Drives the IMAP layer directly, through ImapSession, ImapFolderSync, MessageAppender and the
 * archive that ConfigurationHelper.CreateDataStore builds, against the Dovecot server and a
 * sign-in server that checks XOAUTH2 tokens. Backup runs one sync for a user and turns the raised
 * events into strings: "opened" for each folder, "folder: count" for each load, and "user size"
 * for each message stored. Stored lists the .eml files under the user's directory in DataFolder.
 * The tests compare those strings and file counts with the messages put into the mailbox.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using MailKit;
using MailKit.Security;
using MimeKit;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using Xunit;

/// <summary>The sign-in stand-in runs beside dovecot: it checks the XOAUTH2 tokens.</summary>
public class ImapTests : IClassFixture<StandIns>
{
    /// <summary>
    /// The message's length as MimeKit writes it; each progress report is expected to carry this
    /// size for its message.
    /// </summary>
    static long Size(MimeMessage message)
    {
        var stream = new MemoryStream();
        message.WriteTo(stream);
        return stream.Length;
    }

    static IMailArchive Archive()
    {
        // A new store on every call, built from the settings Dovecot.Configuration points at the
        // server; callers dispose it.
        return ConfigurationHelper.CreateDataStore(Dovecot.Configuration().DataEngineConfiguration);
    }

    /// <summary>One backup run as the program makes it; the events it raised, in order.</summary>
    static List<string> Backup(string user, CancellationTokenSource cancel = null)
    {
        var events = new List<string>();
        ImapSession session = Dovecot.Session(user);
        using (IMailArchive archive = Archive())
        {
            var sync = new ImapFolderSync(user, archive, session);
            sync.FolderOpened += (o, e) => events.Add("opened");
            sync.MessagesLoaded += (o, e) => events.Add(e.FolderName + ": " + e.Count);
            // With a source given, the first progress report cancels it, so the walk has to stop
            // after one stored message.
            sync.Progress += (name, size) => { events.Add(name + " " + size); cancel?.Cancel(); };
            try { sync.SyncAllFolders(cancel == null ? CancellationToken.None : cancel.Token); }
            finally { session.Disconnect(); }
        }
        return events;
    }

    static string[] Stored(string user)
    {
        string home = Path.Combine(Dovecot.Configuration().DataEngineConfiguration.DataFolder, user);
        // The recursive search counts messages across all folders; attachments written apart have
        // their own extensions and are not counted.
        return Directory.GetFiles(home, "*.eml", SearchOption.AllDirectories).Select(Path.GetFileName).ToArray();
    }

    [Fact]
    public void PasswordLoginAndDisconnectAWrongPasswordGetsTheServersAnswer()
    {
        string user = Dovecot.Mailbox("login@example.com");
        ImapSession session = Dovecot.Session(user);
        Assert.True(session.IsConnected);
        session.Disconnect();
        Assert.False(session.IsConnected);

        var wrong = new ImapSession();
        wrong.Connect(Dovecot.Configuration().ImapEndPoint);
        // The server's rejection text has to reach the caller unchanged in the
        // AuthenticationException.
        Assert.Equal("Authentication failed.", Assert.Throws<AuthenticationException>(() => wrong.LoginWithPassword(user, "wrong")).Message);
    }

    [Fact]
    public void AccessTokenLogsInOverXOAuth2()
    {
        string user = Dovecot.Mailbox("token@example.com");
        // The page carries the code between "code=" and the next "<", which the regex takes and
        // RequestToken exchanges for an access token.
        string page = new WebClient().DownloadString(OAuthToken.BuildAuthorizationUrl(user, "https://mail.google.com/", "email"));
        OAuthToken token = OAuthToken.RequestToken(Regex.Match(page, "code=([^<]+)<").Groups[1].Value, "YOUR_CLIENT_ID.apps.googleusercontent.com", "YOUR_CLIENT_SECRET");

        var session = new ImapSession();
        session.Connect(Dovecot.Configuration().ImapEndPoint);
        // Authenticate returns the string "True" once the server accepts the token over XOAUTH2.
        Assert.Equal("True", session.Authenticate(new NetworkCredential(user, token.AccessToken)));
        session.Disconnect();
        var refused = new ImapSession();
        refused.Connect(Dovecot.Configuration().ImapEndPoint);
        Assert.Throws<AuthenticationException>(() => refused.Authenticate(new NetworkCredential(user, "not-a-token")));
    }

    [Fact]
    public void BackupStoresEachMessageOnceWithAttachmentsApartThenOnlyNewOnes()
    {
        MimeMessage b1 = Dovecot.Message("b1@example.com"), b2 = Dovecot.Message("b2@example.com", "notes.txt"), b3 = Dovecot.Message("b3@example.com");
        // b1 is in both folders, so the server holds four messages but only three distinct
        // Message-IDs.
        string user = Dovecot.Mailbox("backup@example.com", "INBOX", b1, b2, "Work", b1, b3);

        List<string> events = Backup(user);
        Assert.Equal(2, events.Count(e => e == "opened"));
        // The loaded counts add up to 3, not 4: b1 in Work is recognised as already stored from
        // INBOX.
        Assert.Equal(3, events.Where(e => e.Contains(": ")).Sum(e => int.Parse(e.Split(' ')[1])));
        // One progress report for each distinct message, carrying that message's serialized size.
        Assert.Equal(new[] { b1, b2, b3 }.Select(m => user + " " + Size(m)).OrderBy(e => e), events.Where(e => e.StartsWith(user)).OrderBy(e => e));
        Assert.Equal(3, Stored(user).Length);
        string inbox = Path.Combine(Dovecot.Configuration().DataEngineConfiguration.DataFolder, user, "INBOX");
        string withAttachment = Directory.GetFiles(inbox).Single(f => File.ReadAllText(f).Contains("b2@example.com"));
        // The attachment is taken out of the stored .eml and written to a directory named after it
        // plus AttachmentsSuffix, first file 000.txt with its extension kept.
        Assert.DoesNotContain("notes.txt", File.ReadAllText(withAttachment));
        Assert.Equal("Content of notes.txt", File.ReadAllText(Path.Combine(withAttachment + AttachmentStore.AttachmentsSuffix, "000.txt")));

        MimeMessage b4 = Dovecot.Message("b4@example.com");
        Dovecot.Append(user, "Work", b4);
        events = Backup(user);
        // The second run loads none from INBOX and one from Work, and reports only b4.
        Assert.Equal(new[] { "INBOX: 0", "Work: 1", user + " " + Size(b4) }.OrderBy(e => e), events.Where(e => e != "opened").OrderBy(e => e));
        Assert.Equal(4, Stored(user).Length);
    }

    [Fact]
    public void CancellationStopsTheWalk()
    {
        string user = Dovecot.Mailbox("cancel@example.com", "INBOX", Dovecot.Message("c1@example.com"), Dovecot.Message("c2@example.com"), "Work", Dovecot.Message("c3@example.com"));
        Assert.Throws<OperationCanceledException>(() => Backup(user, new CancellationTokenSource()));
        // Cancelling at the first progress report leaves exactly one message stored.
        Assert.Single(Stored(user));
    }

    [Fact]
    public void RestoreCreatesTheFolderAndReplacesEarlierCopies()
    {
        const string longName = "A rather long attachment name that the stored headers fold onto a second line.txt";
        string user = Dovecot.Mailbox("restore@example.com", "INBOX", Dovecot.Message("r1@example.com"), Dovecot.Message("r2@example.com", longName));
        Backup(user);
        Configuration config = Dovecot.Configuration();
        var totals = new List<Tuple<int, long>>();
        using (IMailArchive archive = Archive())
        {
            // The top node for the user has a single child, which is INBOX.
            FolderNode inbox = archive.ListFolders().Single(m => m.Name == user).Children.Single();
            int total;
            List<MessageAttachments> messages = archive.FetchMessageInfos(inbox, out total).ToList();
            ImapSession session = Dovecot.Session(user);
            var appender = new MessageAppender(archive, session);
            // Appended gives totals that keep rising across both calls on the same appender.
            appender.Appended += (o, e) => totals.Add(Tuple.Create(e.GetCount(), e.GetBytes()));
            appender.AppendMessages(config.RestorationTargetFolder, messages, CancellationToken.None);
            appender.AppendMessages(config.RestorationTargetFolder, messages, CancellationToken.None);
            session.Disconnect();
        }
        // Two passes of two messages report counts 1 to 4.
        Assert.Equal(new[] { 1, 2, 3, 4 }, totals.Select(t => t.Item1));
        // The byte total after four equals twice that after two, so both passes appended the same
        // bytes.
        Assert.Equal(2 * totals[1].Item2, totals[3].Item2);
        using (var client = Dovecot.Client(user))
        {
            IMailFolder restored = client.GetFolder(config.RestorationTargetFolder);
            restored.Open(FolderAccess.ReadOnly);
            // Two messages after two passes: the second pass replaced the first pass's copies.
            Assert.Equal(2, restored.Count);
            MimePart attachment = (MimePart)Enumerable.Range(0, 2).Select(i => restored.GetMessage(i)).SelectMany(m => m.Attachments).Single();
            // The file name read back is the whole long name, so the folded header lines were
            // joined again on restore.
            Assert.Equal(longName, attachment.FileName);
            var content = new MemoryStream();
            attachment.Content.DecodeTo(content);
            Assert.Equal("Content of " + longName, System.Text.Encoding.ASCII.GetString(content.ToArray()));
        }
    }

    [Fact]
    public void ProtocolTraceGoesToTheLogAtDebugLevel()
    {
        Configuration config = Dovecot.Configuration();
        string user = Dovecot.Mailbox("trace@example.com");
        LogConfigurator.Configure((Log4NetConfiguration)config.LoggingParams);
        // LogProtocol is switched on only around this session and reset in finally, so later tests
        // do not log the protocol.
        config.LoggingParams.LogProtocol = true;
        try { Dovecot.Session(user).Disconnect(); }
        finally { config.LoggingParams.LogProtocol = false; }
        string log = File.ReadAllText(LogConfigurator.GetLogFileName());
        // At debug level, client lines are logged with "C:" and server lines with "S:".
        Assert.Matches(@"DEBUG C: \w\d+ LOGOUT", log);
        Assert.Contains("DEBUG S: * BYE", log);
    }
}
