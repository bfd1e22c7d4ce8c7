/*
 * Builds the main window in code: a message view filling the client area, a status strip, and a
 * menu for backup, options, history, the log, the licence, support and the about box. Every use of
 * the account goes through ServiceLocator.Instance. A backup is started from the UI thread and
 * reports back by posting to the status label with BeginInvoke. The message view's folder list is
 * refilled when the form loads, when a backup ends and after options are saved. Closing the form
 * requests a stop of any running backup and, when configured, signs the account out.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelroNix.GoogleApps.GMailBackup.Console.Controls;
using SelroNix.GoogleApps.GMailBackup.Console.Controls.Options;
using SelroNix.GoogleApps.GMailBackup.Console.Dialogs;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;

namespace SelroNix.GoogleApps.GMailBackup.Console
{
    /// <summary>
    /// The main window: the archive's messages, and a menu for every other job.
    /// </summary>
    public class MainForm : Form
    {
        private readonly Messages m_messages = new Messages { Dock = DockStyle.Fill };
        private readonly ToolStripStatusLabel m_status = new ToolStripStatusLabel("Ready");

        private static GoogleAuthService Service
        {
            get { return ServiceLocator.Instance; }
        }

        public MainForm()
        {
            Text = Properties.Resources.ProductName;
            ClientSize = new Size(900, 600);
            var menu = new MenuStrip();
            // Stop backup only requests cancellation. The status text changes when the run's
            // completion callback arrives.
            menu.Items.Add(MenuOf("&Backup", Item("Back up &now", BackUpNow), Item("&Stop backup", (s, e) => Service.StopBackup()), Item("E&xit", (s, e) => Close())));
            menu.Items.Add(MenuOf("&Tools", Item("&Options...", (s, e) => ShowOptions()), Item("Backup &history...", (s, e) => ShowHistory()), Item("&Log viewer...", (s, e) => new LogViewer().Show(this))));
            // The Register button is offered only while no valid licence is held.
            menu.Items.Add(MenuOf("&Help", Item("&Licence...", (s, e) => NotRegisteredMessage.ShowDialog(this, !LicenseManager.HasValidLicense, LicenseManager.GetLicenseStatus())),
                Item("&Support report...", (s, e) => SendSupportReport()), Item("&About...", (s, e) => About.Show(this))));
            var status = new StatusStrip();
            status.Items.Add(m_status);
            // Docking lays out the last-added control first, so the menu and the status strip take
            // their edges before the message view fills the remaining space.
            Controls.Add(m_messages);
            Controls.Add(status);
            Controls.Add(menu);
            MainMenuStrip = menu;
            // Filling on Load waits until the form is about to be shown, instead of doing it in
            // the constructor.
            Load += (s, e) => m_messages.FillLabelComboBox();
            FormClosing += MainForm_FormClosing;
        }

        private static ToolStripMenuItem MenuOf(string text, params ToolStripItem[] items)
        {
            var menu = new ToolStripMenuItem(text);
            menu.DropDownItems.AddRange(items);
            return menu;
        }

        private static ToolStripMenuItem Item(string text, EventHandler click)
        {
            return new ToolStripMenuItem(text, null, click);
        }

        private void BackUpNow(object sender, EventArgs e)
        {
            // A click while a run is active does nothing.
            if (Service.IsStarted())
                return;
            var errors = AppConfig.Current().CheckForErrors();
            // The missing-address error is added only when the settings report no other errors, so
            // it appears once the other errors are cleared.
            if (errors.Count == 0 && string.IsNullOrEmpty(Service.UserEmail))
                errors.Add(Properties.Resources.strGmailAccountIsNotSpecified);
            if (errors.Count > 0)
            {
                ErrorDialog.ShowError(this, "Back up", string.Join(Environment.NewLine, errors));
                return;
            }
            m_status.Text = "Backing up...";
            // progress is called from the background task and done from its continuation. Both
            // post their UI work back to the form with BeginInvoke.
            Service.StartBackup(
                count => BeginInvoke(new MethodInvoker(() => m_status.Text = string.Format("Backing up: {0} messages stored", count))),
                failure => BeginInvoke(new MethodInvoker(() =>
                {
                    m_status.Text = failure == null ? "Backup finished" : "Backup failed";
                    // The folder list is refilled whether the run succeeded or failed, so labels
                    // archived before a failure appear too.
                    m_messages.FillLabelComboBox();
                    if (failure != null)
                        ErrorDialog.ShowError(this, "Back up", failure.Message);
                })));
        }

        /// <summary>
        /// The account and logging options; on OK they are saved and logging is applied at once.
        /// </summary>
        private void ShowOptions()
        {
            Configuration config = AppConfig.Current();
            var account = new AccountOptions { Dock = DockStyle.Fill };
            var logging = new LoggingOptions { Dock = DockStyle.Fill };
            // The option controls are filled from the live configuration object. Nothing is
            // written back until OK is pressed and ApplyOptions runs.
            account.Email = config.UserAccount.EMail;
            account.Password = config.UserAccount.Password;
            account.SignOutOnExit = config.InstalledApplicationConfiguration.SignOutOnExit;
            account.AccountType = config.UsedAccount;
            logging.LogLevel = config.LoggingParams.LoggingLevel;
            logging.LogFile = LogConfigurator.GetLogFileName();
            using (var form = new BaseForm { Text = "Options", ClientSize = new Size(420, 290), FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false })
            {
                var tabs = new TabControl { Location = new Point(6, 6), Size = new Size(408, 246) };
                tabs.TabPages.Add(new TabPage("Account") { Controls = { account } });
                tabs.TabPages.Add(new TabPage("Logging") { Controls = { logging } });
                var ok = new Button { Text = "OK", Location = new Point(258, 258), Size = new Size(75, 23) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(339, 258), Size = new Size(75, 23) };
                // OK has no DialogResult of its own, so the dialog stays open while a tab is
                // invalid. Account is checked before Logging, and the first invalid tab is
                // selected and its error shown.
                ok.Click += (s, e) =>
                {
                    foreach (BaseOptions options in new BaseOptions[] { account, logging })
                    {
                        if (!options.IsValid)
                        {
                            // Parent is the TabPage that the options control was added to.
                            tabs.SelectedTab = (TabPage)options.Parent;
                            options.ShowErrorMessage();
                            return;
                        }
                    }
                    form.DialogResult = DialogResult.OK;
                };
                form.Controls.AddRange(new Control[] { tabs, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            // Reached only when the dialog returned OK.
            ApplyOptions(config, account, logging);
            m_messages.FillLabelComboBox();
        }

        public static void ApplyOptions(Configuration config, AccountOptions account, LoggingOptions logging)
        {
            config.UsedAccount = account.AccountType;
            config.UserAccount.EMail = account.Email;
            config.UserAccount.Password = account.Password;
            config.InstalledApplicationConfiguration.SignOutOnExit = account.SignOutOnExit;
            config.LoggingParams.LoggingLevel = logging.LogLevel;
            ((FileAppender)((Log4NetConfiguration)config.LoggingParams).LogAppenderConfig).FileName = logging.LogFile;
            LogConfigurator.Configure((Log4NetConfiguration)config.LoggingParams);
            config.Save();
        }

        private void ShowHistory()
        {
            using (var form = new UsageHistoryTestForm { Text = "Backup history" })
            {
                // The runs are read from the browsing archive and copied into records before the
                // form is shown.
                form.DisplayHistory(Service.Archive.ListRuns().Select(r => new UsageRecord(r)).ToList());
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// The support report is open to registered users only.
        /// </summary>
        private void SendSupportReport()
        {
            // Unregistered users get the licence notice with a Register button instead of the
            // report form.
            if (!LicenseManager.HasValidLicense)
            {
                NotRegisteredMessage.ShowDialog(this, true, "The support report is open to registered users." + Environment.NewLine + LicenseManager.GetLicenseStatus());
                return;
            }
            using (var form = new BaseForm { Text = "Support report", ClientSize = new Size(420, 250), FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false })
            {
                var message = new TextBox { Multiline = true, Location = new Point(12, 12), Size = new Size(396, 170) };
                var attach = new CheckBox { Text = "Attach the log, the licence and the settings (passwords masked)", Location = new Point(12, 188), Size = new Size(396, 20), Checked = true };
                var send = new Button { Text = "Send", DialogResult = DialogResult.OK, Location = new Point(252, 216), Size = new Size(75, 23) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(333, 216), Size = new Size(75, 23) };
                form.Controls.AddRange(new Control[] { message, attach, send, cancel });
                form.CancelButton = cancel;
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                // Send carries DialogResult.OK, so the text and the checkbox are read here, before
                // the form is disposed.
                LicenseManager.SubmitSupportReport(message.Text, attach.Checked);
            }
            // Shown only when SubmitSupportReport returns without throwing.
            MessageBox.Show(this, "The report was sent.", Text);
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // StopBackup only requests cancellation, so closing the form does not wait for the run
            // to end.
            Service.StopBackup();
            Configuration config = AppConfig.Current();
            // Sign-out happens only for OAuth accounts with SignOutOnExit set and a stored refresh
            // token. SignOut then revokes the token and clears the saved sign-in.
            if (config.UsedAccount == Configuration.UsedAccountType.InstalledApplications
                && config.InstalledApplicationConfiguration.SignOutOnExit && !Service.IsSignInRequired())
                Service.SignOut();
        }
    }
}
