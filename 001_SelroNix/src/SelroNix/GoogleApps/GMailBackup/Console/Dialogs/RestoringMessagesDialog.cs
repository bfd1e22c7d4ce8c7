/*
 * Restores chosen archived messages on a worker task while a modal dialog shows progress. Once the
 * form is shown, the private Restore starts on the thread pool and calls the static Restore. The
 * static Restore opens a session, appends the messages through MessageAppender and, in a finally
 * block, disconnects the session if it is still connected. Progress counts and the final status
 * are posted back to the form with BeginInvoke. m_cancel has two uses: the Cancel button requests
 * cancellation through it, and the finished work cancels it, after which the button is labelled
 * Close and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SelroNix.GoogleApps.GMailBackup.Console.Dialogs
{
    /// <summary>
    /// Appends the selected messages to the mailbox's restore folder, with progress and cancel.
    /// </summary>
    public class RestoringMessagesDialog : BaseForm
    {
        private readonly IList<ListRow> m_messages;
        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        private readonly Label m_status = new Label { Location = new Point(12, 12), Size = new Size(360, 20) };
        private readonly ProgressBar m_progress = new ProgressBar { Location = new Point(12, 36), Size = new Size(360, 20) };
        private readonly Button m_cancelButton = new Button { Text = "Cancel", Location = new Point(297, 66), Size = new Size(75, 23) };

        public RestoringMessagesDialog(IList<ListRow> messages)
        {
            m_messages = messages;
            Text = "Restoring messages";
            ClientSize = new Size(384, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // With ControlBox off, the title bar shows no close box while the work runs.
            MaximizeBox = MinimizeBox = ControlBox = false;
            // Value is set to the count appended so far, so with 40 messages the bar reaches its
            // maximum of 40 when all are appended.
            m_progress.Maximum = messages.Count;
            m_status.Text = string.Format("Restoring {0} messages...", messages.Count);
            // The first click requests cancellation. Once the token is cancelled, either by that
            // click or by the finished work, the next click closes the form.
            m_cancelButton.Click += (s, e) => { if (m_cancel.IsCancellationRequested) Close(); else m_cancel.Cancel(); };
            Controls.AddRange(new Control[] { m_status, m_progress, m_cancelButton });
            // Starting on Shown rather than in the constructor ensures the window handle exists
            // before the worker posts to it with BeginInvoke.
            Shown += (s, e) => Task.Run(new Action(Restore));
        }

        public static void ShowDialog(IWin32Window owner, IList<ListRow> messages)
        {
            using (var f = new RestoringMessagesDialog(messages))
                f.ShowDialog(owner);
        }

        /// <summary>
        /// Appends the messages, rebuilt with their attachments, to the restore folder; progress
        /// gets the number appended so far.
        /// </summary>
        public static void Restore(IList<ListRow> messages, Action<int> progress, CancellationToken token)
        {
            GoogleAuthService service = ServiceLocator.Instance;
            ImapSession session = service.OpenSession();
            try
            {
                var appender = new MessageAppender(service.Archive, session);
                appender.Appended += (s, e) => progress(e.GetCount());
                // The target folder is read from the configuration at the time of the call, and
                // the ListRow wrappers are reduced to their messages before appending.
                appender.AppendMessages(ServiceLocator.GetConfiguration().RestorationTargetFolder, messages.Select(m => m.Message).ToList(), token);
            }
            finally
            {
                // Only a still-connected session is disconnected, whether the append finished, was
                // cancelled or threw.
                if (session.IsConnected)
                    session.Disconnect();
            }
        }

        private void Restore()
        {
            string result;
            // Read before the restore starts, so the closing status can name the folder.
            string folder = ServiceLocator.GetConfiguration().RestorationTargetFolder;
            try
            {
                Restore(m_messages, count => BeginInvoke(new MethodInvoker(() => m_progress.Value = count)), m_cancel.Token);
                result = null;
            }
            catch (OperationCanceledException)
            {
                result = null;
            }
            catch (Exception ex)
            {
                Logger.Error("Restoring the messages failed", ex);
                result = ex.Message;
            }
            BeginInvoke(new MethodInvoker(() =>
            {
                // The progress posts were queued before this one, so Value holds the last count.
                // After a cancel at 12 of 40 messages, the text reads "12 of 40 messages
                // restored".
                m_status.Text = string.Format("{0} of {1} messages restored into {2}.", m_progress.Value, m_messages.Count, folder);
                m_cancelButton.Text = "Close";
                // Cancelling the token here marks the work as over, so the next button click
                // closes the form.
                m_cancel.Cancel();
                if (result != null)
                    ErrorDialog.ShowError(this, Text, result);
            }));
        }
    }
}
