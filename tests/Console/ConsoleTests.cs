/*
 * Exercises the Console's start-up, options, Google sign-in, backup, browsing, attachment saving,
 * restore, history, log viewer, licence notice and upgrade steps by calling its classes directly
 * against the Dovecot IMAP server on loopback. Each test takes the Configuration from TestArchive
 * or Dovecot, changes it, and then calls the service, which is expected to read those changes
 * through AppConfig.Current. Account gives a test its own mailbox and makes it the single-user
 * account. Rows reads back what a backup stored, through the same service the forms use. Closing
 * dismisses dialogs on a timer, so code that would wait on a modal dialog can run to its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MimeKit;
using SelroNix.GoogleApps.GMailBackup.Console;
using SelroNix.GoogleApps.GMailBackup.Console.Controls;
using SelroNix.GoogleApps.GMailBackup.Console.Controls.Options;
using SelroNix.GoogleApps.GMailBackup.Console.Dialogs;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using SelroNix.GoogleApps.GMailBackup.MainLogic.DataEngine.DataItems;
using Xunit;

/// <summary>The Console's jobs through its own classes; the stand-ins and dovecot stand in for Google.</summary>
public class ConsoleTests : IClassFixture<StandIns>
{
    /// <summary>
    /// Read from ServiceLocator.Instance on every use rather than cached in a field, so each call
    /// gets whatever instance the locator holds at that moment.
    /// </summary>
    static GoogleAuthService Service => ServiceLocator.Instance;

    /// <summary>A password account with a mailbox of its own, made the program's account.</summary>
    static string Account(string user, params object[] folders)
    {
        // Dovecot.Configuration starts the server on its first call and points ImapEndPoint at it,
        // so the mailbox below and the settings refer to the same server.
        Configuration config = Dovecot.Configuration();
        // The folders array alternates a folder name with the messages that go into it; Mailbox
        // also writes the user into the server's users file with Dovecot.Password.
        Dovecot.Mailbox(user, folders);
        // SingleUser makes a backup log in with this password instead of a Google token; the
        // refused-login test overwrites Password afterwards.
        config.UsedAccount = Configuration.UsedAccountType.SingleUser;
        config.UserAccount.EMail = user;
        config.UserAccount.Password = Dovecot.Password;
        return user;
    }

    /// <summary>
    /// Reads the archive, not the server: the user is found among those the service lists, the
    /// folder by its title, and Single throws if either is missing, as it would before any backup
    /// ran.
    /// </summary>
    static List<ListRow> Rows(string user, string folder)
    {
        MailboxFolder label = Service.GetUsers().Single(u => u.EmailAddress == user).GetLabels().Single(l => l.Title == folder);
        int count;
        return Service.GetMessages(label, out count).ToList();
    }

    /// <summary>Runs the action while closing each dialog of type T it opens; gives their texts.</summary>
    static List<string> Closing<T>(Action action) where T : Form
    {
        var seen = new List<string>();
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            // ToList copies the matching forms first, because closing a form removes it from
            // Application.OpenForms while it is being enumerated.
            foreach (T form in Application.OpenForms.OfType<T>().ToList())
            {
                // Only the direct child controls' texts are joined with "|", so a dialog's text
                // inside a nested container would not appear in the result.
                seen.Add(string.Join("|", form.Controls.Cast<Control>().Select(c => c.Text)));
                form.Close();
            }
        };
        // A WinForms timer ticks on the UI thread only while messages are pumped, which a modal
        // dialog opened inside action does; every 100 ms each open form of type T is recorded and
        // closed.
        timer.Start();
        // The finally stops the timer even when action throws, so it cannot go on closing dialogs
        // during later tests.
        try { action(); } finally { timer.Stop(); }
        return seen;
    }

    [Fact]
    public void StartMakesOrLoadsTheSettingsAndArchiveAndLogs()
    {
        // The level is raised before Start; the assertions then expect the settings file, the
        // database inside DataFolder, and a start-up entry in the log file.
        TestArchive.Configuration().LoggingParams.LoggingLevel = LoggingLevel.Debug;
        Program.Start();
        Assert.True(File.Exists(Configuration.DefaultConfigurationFileName));
        Assert.True(File.Exists(Path.Combine(AppConfig.Current().DataEngineConfiguration.DataFolder, ConfigurationHelper.DatabaseFileName)));
        Assert.Contains("Program started", File.ReadAllText(LogConfigurator.GetLogFileName()));
    }

    [Fact]
    public void AccountOptionsAreCheckedThenSavedWithThePasswordEncrypted()
    {
        Configuration config = TestArchive.Configuration();
        // An e-mail that is not an address makes IsValid false even with a password set; the
        // well-formed one below turns it true.
        var account = new AccountOptions { AccountType = Configuration.UsedAccountType.SingleUser, Email = "not an address", Password = "pass word" };
        Assert.False(account.IsValid);
        account.Email = "options@example.com";
        Assert.True(account.IsValid);

        // ApplyOptions writes both option sets into config and saves it, which is why the raw XML
        // file can be read straight after.
        MainForm.ApplyOptions(config, account, new LoggingOptions { LogLevel = LoggingLevel.Debug, LogFile = LogConfigurator.GetLogFileName() });
        string saved = File.ReadAllText(Configuration.DefaultConfigurationFileName);
        Assert.Contains("<UsedAccount>SingleUser</UsedAccount>", saved);
        // The password text is absent from the file, yet Load gives the plain value back, so it is
        // kept in a form that can be decrypted.
        Assert.DoesNotContain("pass word", saved);
        Assert.Equal("pass word", new ConfigurationXmlSaver().Load().UserAccount.Password);
    }

    [Fact]
    public void GoogleSignInKeepsTheTokenAndSignOutRevokesIt()
    {
        Configuration config = TestArchive.Configuration();
        // InstalledApplications selects the Google sign-in path instead of the password login.
        config.UsedAccount = Configuration.UsedAccountType.InstalledApplications;
        // A code the sign-in server never issued has to throw InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => Service.CompleteSignIn("not a code"));
        // The authorization page is fetched directly, and the regex takes the first value="..."
        // attribute on it as the code to hand to CompleteSignIn.
        string page = new WebClient().DownloadString(OAuthToken.BuildAuthorizationUrl("oauth@example.com", GoogleAuthService.Scopes));
        Service.CompleteSignIn(Regex.Match(page, "value=\"([^\"]+)\"").Groups[1].Value);
        InstalledApplicationConfiguration app = config.InstalledApplicationConfiguration;
        string refresh = app.RefreshToken;
        Assert.Equal("oauth@example.com", Service.UserEmail);
        Assert.False(Service.IsSignInRequired());
        // Authorizing with the saved refresh token succeeds, so the token CompleteSignIn kept is
        // live at the sign-in server.
        Assert.NotNull(OAuthToken.Authorize(refresh, app.ClientId, app.ClientSecret));

        Service.SignOut();
        Assert.True(Service.IsSignInRequired());
        // After SignOut the same refresh token no longer authorizes, so it was revoked at the
        // server rather than only dropped from the settings.
        Assert.Null(OAuthToken.Authorize(refresh, app.ClientId, app.ClientSecret));
    }

    [Fact]
    public void LoggingOptionsMoveTheLogAndSetItsLevelAtOnce()
    {
        Configuration config = TestArchive.Configuration();
        // A new directory named by a Guid keeps the log file's name but gives it a fresh, empty
        // location, so the file holds only this test's lines.
        string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, Path.GetFileName(LogConfigurator.GetLogFileName()));
        // "Error" has no entry of its own: it is shown and kept as the low level (warnings up).
        var logging = new LoggingOptions { LogLevel = LoggingLevel.Error, LogFile = file };
        // ApplyOptions moves the log and changes its level straight away, so the two lines logged
        // next already go to the new file at the new level.
        MainForm.ApplyOptions(config, new AccountOptions { AccountType = Configuration.UsedAccountType.SingleUser }, logging);
        Logger.Info("an info line");
        Logger.Error("an error line");
        Assert.Equal(LoggingLevel.Low, config.LoggingParams.LoggingLevel);
        string text = File.ReadAllText(file);
        // Info is below the kept warnings-up level and is dropped, while Error is kept.
        Assert.DoesNotContain("an info line", text);
        Assert.Contains("an error line", text);
    }

    [Fact]
    public void BackupStoresEveryFolderOnceUnderARunRecord()
    {
        // INBOX gets b1 and Work gets b2 with an attachment, so the first run stores two messages
        // across two folders.
        string user = Account("console-backup@example.com", "INBOX", Dovecot.Message("b1@example.com"), "Work", Dovecot.Message("b2@example.com", "plan.txt"));
        int stored = 0;
        // The callback is given a count; stored keeps the last value reported.
        Service.RunBackup(n => stored = n, CancellationToken.None);
        Assert.Equal(2, stored);
        Dovecot.Append(user, "INBOX", Dovecot.Message("b3@example.com"));
        Service.RunBackup(n => stored = n, CancellationToken.None);
        // After b3 is added, the second run reports 1, so messages from the first run are not
        // stored again.
        Assert.Equal(1, stored);

        List<ProcessingRecord> runs = Service.Archive.ListRunsOf(user).ToList();
        // ListRunsOf gives the newest run first: the incremental second run, then the full first
        // one.
        Assert.Equal(new[] { BackupMode.Incremental, BackupMode.Full }, runs.Select(r => r.Kind).ToArray());
        Assert.All(runs, r => Assert.Equal(StopReason.Completed, r.Reason));
        // runs[1] is the full run that moved two messages, so its byte total is above zero.
        Assert.True(runs[1].Bytes > 0);
        // A completed run exists, so GetLastRun has one to return; compare the refused-login test,
        // where it returns null.
        Assert.NotNull(Service.GetLastRun());
    }

    [Fact]
    public void ARefusedLoginEndsTheRunAsFailedAndACancelledOneAsCancelled()
    {
        string user = Account("console-refused@example.com");
        // The wrong password goes into the settings the service reads; ThrowsAny accepts whatever
        // exception the refused login raises.
        Dovecot.Configuration().UserAccount.Password = "wrong";
        Assert.ThrowsAny<Exception>(() => Service.RunBackup(n => { }, CancellationToken.None));
        // The password is put back so that only the cancellation ends the second run.
        Dovecot.Configuration().UserAccount.Password = Dovecot.Password;
        // The token is cancelled before the run starts; the run returns without throwing and is
        // recorded as Cancelled.
        Service.RunBackup(n => { }, new CancellationToken(true));

        Assert.Equal(new[] { StopReason.Cancelled, StopReason.Failed }, Service.Archive.ListRunsOf(user).Select(r => r.Reason).ToArray());
        // Neither run completed, and the test expects GetLastRun to pass over runs that failed or
        // were cancelled.
        Assert.Null(Service.GetLastRun());
    }

    [Fact]
    public void BrowsingListsFoldersAndMessagesSortedByAnyColumn()
    {
        // Two INBOX messages whose ids differ much in length, so their rows differ in more than
        // the subject.
        string user = Account("console-browse-ui@example.com", "INBOX", Dovecot.Message("a-much-longer-message-id@example.com"), Dovecot.Message("short@example.com"), "Work", Dovecot.Message("w@example.com"));
        Service.RunBackup(n => { }, CancellationToken.None);
        // The folder titles come from the archive; OrderBy makes the check ignore the order in
        // which they are listed.
        Assert.Equal(new[] { "INBOX", "Work" }, Service.GetUsers().Single(u => u.EmailAddress == user).GetLabels().Select(l => l.Title).OrderBy(t => t));

        List<ListRow> rows = Rows(user, "INBOX");
        var sorter = new ListItemSorter();
        // Ascending on column 4 puts the short message first and descending puts it second,
        // whereas alphabetical subject order would put the a-much-longer one first.
        sorter.SortColumn = 4;
        sorter.SortDirection = SortOrder.Ascending;
        rows.Sort(sorter);
        Assert.Equal("About short@example.com", rows[0].Subject);
        sorter.SortDirection = SortOrder.Descending;
        rows.Sort(sorter);
        Assert.Equal("About short@example.com", rows[1].Subject);

        var preview = new PreparedMessage();
        // After the descending sort rows[1] is the short message; PrepareHtml renders its stored
        // .eml from MessageFullPath.
        preview.PrepareHtml(MimeMessage.Load(rows[1].MessageFullPath));
        Assert.Contains("Text of short@example.com", preview.HtmlMessage);
    }

    [Fact]
    public void AttachmentsAreSavedIntoTheChosenFolder()
    {
        string user = Account("console-save@example.com", "INBOX", Dovecot.Message("s1@example.com", "notes.txt"));
        Service.RunBackup(n => { }, CancellationToken.None);
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        // Given the one stored row, SaveAttachments writes each attachment into folder under its
        // own file name, with the content Dovecot.Message gave it.
        new AttachmentsPreview { MessageInfo = Rows(user, "INBOX").Single() }.SaveAttachments(folder);
        Assert.Equal("Content of notes.txt", File.ReadAllText(Path.Combine(folder, "notes.txt")));
    }

    [Fact]
    public void RestoreReplacesTheEarlierCopyInTheRestoreFolder()
    {
        string user = Account("console-restore@example.com", "INBOX", Dovecot.Message("r1@example.com", "r.txt"));
        Service.RunBackup(n => { }, CancellationToken.None);
        List<ListRow> rows = Rows(user, "INBOX");
        int appended = 0;
        // Both passes restore the same rows, and each reports its own count, so appended ends at 1
        // from the second pass.
        RestoringMessagesDialog.Restore(rows, n => appended = n, CancellationToken.None);
        RestoringMessagesDialog.Restore(rows, n => appended = n, CancellationToken.None);
        Assert.Equal(1, appended);

        using (var client = Dovecot.Client(user))
        {
            var folder = client.GetFolder(AppConfig.Current().RestorationTargetFolder);
            folder.Open(MailKit.FolderAccess.ReadOnly);
            // One message after two restores, so the second pass replaced the earlier copy instead
            // of adding a second one.
            Assert.Equal(1, folder.Count);
            // The restored message still carries its attachment under the original file name.
            Assert.Equal("r.txt", folder.GetMessage(0).Attachments.Single().ContentDisposition.FileName);
        }
    }

    [Fact]
    public void HistoryShowsEachRunsModeAndStopReason()
    {
        string user = Account("console-history@example.com", "INBOX", Dovecot.Message("h1@example.com"));
        Service.RunBackup(n => { }, CancellationToken.None);
        var history = new UsageHistory();
        // Each ProcessingRecord is wrapped in a UsageRecord; DisplayHistory fills the ListView
        // that is the form's first control.
        history.DisplayHistory(Service.Archive.ListRunsOf(user).Select(r => new UsageRecord(r)));
        ListViewItem run = ((ListView)history.Controls[0]).Items.Cast<ListViewItem>().Single();
        // One run gives one row: sub-item 0 holds the mode and sub-item 4 the stop reason.
        Assert.Equal("Full", run.SubItems[0].Text);
        Assert.Equal("Completed", run.SubItems[4].Text);
    }

    [Fact]
    public void LogViewerShowsTheNewestEntryFirst()
    {
        // The logger is configured from the current settings so that the viewer reads the file
        // they name.
        LogConfigurator.Configure((Log4NetConfiguration)TestArchive.Configuration().LoggingParams);
        Logger.Error("older entry");
        // A message spanning two lines checks that the viewer keeps the continuation line in the
        // same entry instead of starting a new one.
        Logger.Error("newer entry" + Environment.NewLine + "with a second line");
        using (var viewer = new LogViewer())
        {
            viewer.Show();
            // Items[0] is the newest entry; sub-item 2 holds the level and sub-item 3 the whole
            // message.
            ListViewItem newest = ((ListView)viewer.Controls[0]).Items[0];
            Assert.Equal("ERROR", newest.SubItems[2].Text);
            Assert.Equal("newer entry" + Environment.NewLine + "with a second line", newest.SubItems[3].Text);
        }
    }

    [Fact]
    public void LogViewerRefreshAddsOnlyTheEntriesWrittenSince()
    {
        TestArchive.Configuration();
        // A fresh log file, so the viewer starts with exactly the two entries written next.
        LogConfigurator.SetLogFileName(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log"));
        Logger.Error("first entry");
        Logger.Error("second entry");
        using (var viewer = new LogViewer())
        {
            viewer.Show();
            var list = (ListView)viewer.Controls[0];
            // The viewer tells entries apart by the second, and its timer refreshes every 5 s.
            Thread.Sleep(1100);
            Logger.Error("third entry");
            // Pumps messages so the viewer's timer can tick, and stops once a third row appears or
            // after 10 s; a count still at 2 then fails on the assertion below.
            for (DateTime end = DateTime.Now.AddSeconds(10); list.Items.Count == 2 && DateTime.Now < end; Thread.Sleep(50))
                Application.DoEvents();
            // The new entry is added on top and the earlier two are not added again.
            Assert.Equal(new[] { "third entry", "second entry", "first entry" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text));
        }
    }

    [Fact]
    public void ATabStripWithoutPagesPaints()
    {
        // FlatTabControl is looked up by name in the Console assembly and built with nonPublic
        // true, which allows a non-public constructor; with no pages added, the test passes when
        // DrawToBitmap does not throw.
        using (var tabs = (TabControl)Activator.CreateInstance(typeof(MainForm).Assembly.GetType("FlatTabControl"), true))
        using (var bitmap = new System.Drawing.Bitmap(200, 100))
            tabs.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 200, 100));
    }

    [Fact]
    public void AboutShowsTheProductAndVersion()
    {
        using (var about = new About())
        {
            // Only the direct child controls' texts are checked: one has to contain the
            // application name, another to start with "Version ".
            List<string> texts = about.Controls.Cast<Control>().Select(c => c.Text).ToList();
            Assert.Contains(texts, t => t.Contains(Configuration.ApplicationName));
            Assert.Contains(texts, t => t.StartsWith("Version "));
        }
    }

    [Fact]
    public void RegistrationIsRefusedAndTheSupportReportStaysBehindTheLicence()
    {
        // A Google account with this e-mail and no licence file, so nothing is registered.
        LicenseTests.SignedInAs("licence@example.com");
        File.Delete(Configuration.DefaultLicenseFileName);
        using (var notice = new NotRegisteredMessage(true, ""))
        {
            notice.Show();
            // Register goes to the licensing service; its refusal has to arrive as one
            // ErrorDialog, which Closing records and dismisses.
            List<string> errors = Closing<ErrorDialog>(() => notice.Controls.OfType<Button>().Single(b => b.Text == "Register").PerformClick());
            Assert.Contains("issues no licences", errors.Single());
            // After the refusal the notice still reads "Not registered".
            Assert.Equal("Not registered", notice.Controls.OfType<Label>().Single().Text);
        }
        using (var main = new MainForm())
        {
            // The Support report item is found among the drop-downs of the top-level menus;
            // without a licence, clicking it opens a NotRegisteredMessage in place of the report.
            var item = main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Text == "&Support report...");
            Assert.Contains("registered users", Closing<NotRegisteredMessage>(item.PerformClick).Single());
        }
    }

    [Fact]
    public void UpgradeStepsRunInOrderWithProgress()
    {
        var steps = new List<string>();
        // Each progress report is recorded as its title with the writer's Value and Maximum.
        Program.RunUpgradeTasks(Service.Archive, (title, writer) => steps.Add(title + " " + writer.Value + "/" + writer.Maximum));
        // Distinct keeps first appearances in order, so this checks the order in which the phases
        // first report.
        Assert.Equal(new[] { "Initialize", "Process", "Finalize", "Complete", "Progress" }, steps.Select(s => s.Split(' ')[0]).Distinct());
        Assert.Equal("Progress 29/30", steps.Last());
    }

    [Fact]
    public void ErrorsAreShownInTheErrorDialog()
    {
        // ShowError has to put the exception's message into an ErrorDialog; Closing records its
        // text and closes it.
        Assert.Contains("Something failed", Closing<ErrorDialog>(() => Program.ShowError(new InvalidOperationException("Something failed"))).Single());
    }
}
