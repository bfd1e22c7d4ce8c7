/*
 * Ties the program to one Gmail account. It gives access to the configured archive for browsing,
 * handles OAuth sign-in and sign-out, opens authenticated IMAP sessions and runs backups on a
 * background task. Settings are read through AppConfig.Current on every access. Browsing uses one
 * archive that is created on first use and kept in m_archive, while each backup run creates and
 * disposes its own archive. StartBackup and StopBackup share m_backup and m_cancel: starting
 * replaces both, and stopping cancels the token that RunBackup hands to the folder sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SelroNix.GoogleApps.GMailBackup.Console.Dialogs;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using SelroNix.GoogleApps.GMailBackup.MainLogic.DataEngine.DataItems;

namespace SelroNix.GoogleApps.GMailBackup.Console
{
    /// <summary>
    /// An archived account and its folders.
    /// </summary>
    public class MailboxUser
    {
        private readonly MailboxNode m_node;

        public MailboxUser(MailboxNode node)
        {
            m_node = node;
        }

        public string EmailAddress { get { return m_node.Name; } }

        public IEnumerable<MailboxFolder> GetLabels()
        {
            // Each child node becomes a folder tagged with this account's address. Select is lazy,
            // so the folders are rebuilt each time the result is enumerated.
            return m_node.Children.Select(child => new MailboxFolder(EmailAddress, child));
        }
    }

    /// <summary>
    /// The account the program works for: sign-in, the archive it browses, and the backup run.
    /// </summary>
    public class GoogleAuthService
    {
        /// <summary>
        /// IMAP access to the mailbox and the profile's e-mail address.
        /// </summary>
        public static readonly string[] Scopes = { "https://mail.google.com/", "email" };

        private IMailArchive m_archive;
        private Task m_backup;
        private CancellationTokenSource m_cancel;

        private static Configuration Configuration
        {
            get { return AppConfig.Current(); }
        }

        public IMailArchive Archive
        {
            // Created on first use and reused afterwards. Changing the data-engine settings later
            // does not switch this instance.
            get { return m_archive ?? (m_archive = ConfigurationHelper.CreateDataStore(Configuration.DataEngineConfiguration)); }
        }

        public string UserEmail
        {
            get { return Configuration.GetCurrentEmail(); }
        }

        public DateTime? GetLastRun()
        {
            // A null result means no sync has been recorded for the account; RunBackup uses the
            // same check to choose a full run.
            return Archive.GetLastSyncTime(UserEmail);
        }

        public IEnumerable<MailboxUser> GetUsers()
        {
            // ToList runs the folder query once, here, rather than on every enumeration of the
            // result.
            return Archive.ListFolders().Select(node => new MailboxUser(node)).ToList();
        }

        public IEnumerable<ListRow> GetMessages(MailboxFolder folder, out int count)
        {
            // The archive call fills count straight away, while the rows are only created as the
            // caller enumerates them.
            return Archive.FetchMessageInfos(folder.Node, out count).Select(message => new ListRow(message));
        }

        public bool IsSignInRequired()
        {
            // Only the refresh token decides. If it is empty, a new sign-in is needed even when an
            // access token is stored.
            return string.IsNullOrEmpty(Configuration.InstalledApplicationConfiguration.RefreshToken);
        }

        /// <summary>
        /// Authorization code flow: the user signs in on Google's page and enters the code it shows;
        /// the code is exchanged for tokens, the profile gives the address, and both are saved.
        /// </summary>
        public void SignIn()
        {
            string code = SignInDialog.AskForCode(Form.ActiveForm, Configuration.InstalledApplicationConfiguration.EMail);
            // A cancelled or blank dialog returns null and leaves the saved settings untouched.
            if (code != null)
                CompleteSignIn(code);
        }

        public void CompleteSignIn(string code)
        {
            InstalledApplicationConfiguration app = Configuration.InstalledApplicationConfiguration;
            OAuthToken token = OAuthToken.RequestToken(code, app.ClientId, app.ClientSecret);
            // A null token means the code exchange failed; in that case nothing is changed or
            // saved.
            if (token == null)
                throw new InvalidOperationException("Google refused the sign-in code.");
            OAuthToken.UserProfile profile;
            // The address is taken from the profile, not from what the user typed. Signing in as a
            // different account therefore replaces EMail.
            token.GetUserProfile(out profile);
            app.EMail = profile.Email;
            app.RefreshToken = token.RefreshToken;
            app.Token = token;
            app.TokenIssueDate = token.IssuedAt;
            Configuration.Save();
        }

        public void SignOut()
        {
            InstalledApplicationConfiguration app = Configuration.InstalledApplicationConfiguration;
            // Google is asked to revoke the token only when a refresh token exists. The local
            // fields below are cleared in both cases.
            if (!string.IsNullOrEmpty(app.RefreshToken))
                OAuthToken.RevokeToken(app.RefreshToken);
            app.RefreshToken = string.Empty;
            app.Token = null;
            app.EMail = string.Empty;
            Configuration.Save();
        }

        public bool IsStarted()
        {
            // m_backup is the continuation task, so a run counts as started until done has
            // returned. A run that finished, failed or was cancelled allows a new start.
            return m_backup != null && !m_backup.IsCompleted;
        }

        /// <summary>
        /// Runs the backup in the background. progress gets the number of messages stored so far;
        /// done gets the failure, or null.
        /// </summary>
        public void StartBackup(Action<int> progress, Action<Exception> done)
        {
            // A new source for each run, so an earlier run's cancellation does not carry over to
            // this one.
            m_cancel = new CancellationTokenSource();
            CancellationToken token = m_cancel.Token;
            // The continuation runs whether the backup succeeded, threw or was cancelled.
            // GetBaseException unwraps the AggregateException, so done receives the original
            // error. A cancellation is caught inside RunBackup, so done receives null for it.
            m_backup = Task.Run(() => RunBackup(progress, token))
                .ContinueWith(t => done(t.Exception == null ? null : t.Exception.GetBaseException()));
        }

        public void StopBackup()
        {
            // Before the first start there is no source, so this does nothing.
            if (m_cancel != null)
                m_cancel.Cancel();
        }

        /// <summary>
        /// Connects and logs in as the account type says, then walks every folder into the archive
        /// under a run record (full the first time, then incremental) and marks the sync time.
        /// </summary>
        public void RunBackup(Action<int> progress, CancellationToken token)
        {
            string account = UserEmail;
            // A separate archive instance, disposed at the end, so the background run does not
            // share m_archive with browsing.
            IMailArchive archive = ConfigurationHelper.CreateDataStore(Configuration.DataEngineConfiguration);
            try
            {
                // With no previous sync time the run is full; otherwise it is incremental. The run
                // record is created before connecting, so a failed login still ends as a recorded
                // run.
                ProcessingRecord run = archive.GetLastSyncTime(account).HasValue ? archive.StartIncrementalRun(account) : archive.StartFullRun(account);
                long bytes = 0;
                int count = 0;
                ImapSession session = null;
                try
                {
                    session = OpenSession();
                    var sync = new ImapFolderSync(account, archive, session);
                    // Each Progress call adds its size to bytes and reports the incremented count.
                    // Example: sizes 10, 20 and 5 leave bytes at 35 and report 1, 2 and 3.
                    sync.Progress += (name, size) => { bytes += size; progress(++count); };
                    sync.SyncAllFolders(token);
                    // Reached only when the sync finished without cancellation, so a partial run
                    // does not move the sync time that selects incremental mode.
                    archive.MarkSynchronized(account);
                    run.Reason = StopReason.Completed;
                }
                catch (OperationCanceledException)
                {
                    // The cancellation is recorded and swallowed here, so the caller sees a normal
                    // finish.
                    run.Reason = StopReason.Cancelled;
                }
                catch (Exception)
                {
                    run.Reason = StopReason.Failed;
                    // Rethrown after the reason is recorded, so the StartBackup continuation
                    // receives the failure.
                    throw;
                }
                finally
                {
                    // The finally block records the bytes and ends the run on success,
                    // cancellation and failure, so cancelled and failed runs keep their partial
                    // size.
                    run.Bytes = bytes;
                    archive.EndRun(run);
                    if (session != null && session.IsConnected)
                        session.Disconnect();
                }
            }
            finally
            {
                ((IDisposable)archive).Dispose();
            }
        }

        /// <summary>
        /// A connected session, logged in with the password or with an OAuth access token.
        /// </summary>
        public ImapSession OpenSession()
        {
            Configuration config = Configuration;
            var session = new ImapSession();
            session.Connect(config.ImapEndPoint);
            // InstalledApplications accounts authenticate with an OAuth access token; every other
            // account type logs in with the stored password.
            if (config.UsedAccount == Configuration.UsedAccountType.InstalledApplications)
                session.Authenticate(new System.Net.NetworkCredential(UserEmail, Authorize().AccessToken));
            else
                session.LoginWithPassword(config.UserAccount.EMail, config.UserAccount.Password);
            return session;
        }

        private static OAuthToken Authorize()
        {
            InstalledApplicationConfiguration app = Configuration.InstalledApplicationConfiguration;
            // The stored access token is reused until it expires and is then renewed with the
            // refresh token. The new token is kept on the settings object but not saved here.
            if (app.Token == null || app.Token.IsExpired)
                app.Token = OAuthToken.Authorize(app.RefreshToken, app.ClientId, app.ClientSecret);
            if (app.Token == null)
                throw new InvalidOperationException("Google refused the stored sign-in; sign in again.");
            return app.Token;
        }
    }
}
