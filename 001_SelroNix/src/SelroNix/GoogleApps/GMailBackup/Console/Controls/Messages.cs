/*
 * Shows the backed-up messages of a chosen mailbox label in a virtual list view, with an HTML
 * preview and an attachments tab for the selected row and a context menu that restores the
 * selected messages. FillLabelComboBox fills the label combo from the current user's labels, and
 * picking a label calls ShowMessages. ShowMessages starts a background worker that streams rows
 * from the service into m_storedMessages, while a 300 ms timer on the UI thread publishes the row
 * count to VirtualListSize and re-sorts. The worker and the UI thread share m_storedMessages under
 * m_lockStoredMessages. Item retrieval, preview and sorting all index that list by list-view row
 * index, so its order must match what the view shows. When the worker ends, StopTimer moves to the
 * UI thread, stops the timer and runs one last tick so the final count and order appear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SelroNix.GoogleApps.GMailBackup.Console.Dialogs;
using SelroNix.GoogleApps.GMailBackup.Console.Properties;
using SelroNix.GoogleApps.GMailBackup.MainLogic;
using MimeKit;

namespace SelroNix.GoogleApps.GMailBackup.Console.Controls
{
    [global::System.Reflection.Obfuscation]
    public partial class Messages : UserControl
    {
        /// <summary>
        /// Rows of the folder being shown, replaced by a new list at the start of each load and
        /// sorted in place by Sort, so list-view row i is element i here.
        /// </summary>
        private List<ListRow> m_storedMessages = new List<ListRow>();
        /// <summary>
        /// Guards m_storedMessages between the worker thread adding rows and UI-thread code reading
        /// or sorting them.
        /// </summary>
        private readonly object m_lockStoredMessages = new object();

        /// <summary>
        /// Returns ServiceLocator.Instance on every access.
        /// </summary>
        private GoogleAuthService Service
        {
            get { return ServiceLocator.Instance; }
        }

        public Messages()
        {
            InitializeComponent();
            listView.Init();

            // Image index 0 is the plain mail icon and 1 the icon with an attachment;
            // RetrieveVirtualItem picks between them by HasAttachments, so this add order matters.
            imageList.Images.Add(Properties.Resources.mail_without_attach);
            imageList.Images.Add(Properties.Resources.mail_with_attach);

            if (DesignMode)
            {
                return;
            }

            // Sorting the data
            Sort();
        }

        /// <summary>
        /// Sets the last-backup status text, then rebuilds the label combo from the user whose
        /// address equals Service.UserEmail. Selecting index 0 raises
        /// cmbLabel_SelectedIndexChanged, which starts loading that folder.
        /// </summary>
        public void FillLabelComboBox()
        {
            DateTime? lastRun = Service.GetLastRun();
            toolStripStatusLastBackup.Text = string.Format("Last backup: {0}", FormatHelper.Format(lastRun));

            var users = Service.GetUsers();
            var user = users.FirstOrDefault(a => a.EmailAddress == Service.UserEmail);

            // Clearing happens before the user check, so when no user matches, the combo is left
            // empty and nothing loads.
            cmbLabel.Items.Clear();
            if (user == null)
            {
                return;
            }

            foreach (var label in user.GetLabels())
            {
                cmbLabel.Items.Add(new LabelItem {Label = label.Title, Folder = label});
            }

            if (cmbLabel.Items.Count > 0)
            {
                cmbLabel.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Folder being loaded; read by the worker to fetch rows and by timer_Tick for the status
        /// text.
        /// </summary>
        private MailboxFolder m_currentMailboxFolder;

        /// <summary>
        /// Scrolls to the top, records the folder and starts a load. A busy BackgroundWorker cannot
        /// be started again, so a busy one is asked to cancel and a fresh worker with the same
        /// handlers replaces it. The new timer goes to the worker as its argument, so the worker
        /// stops the timer of its own load.
        /// </summary>
        private void ShowMessages(MailboxFolder mailboxFolder)
        {
            if (listView.Items.Count > 0)
            {
                listView.EnsureVisible(0);
            }

            m_resetTopItem = true;
            m_currentMailboxFolder = mailboxFolder;
            if (getMessagesWorker.IsBusy)
            {
                getMessagesWorker.CancelAsync();
                getMessagesWorker = new BackgroundWorker {WorkerSupportsCancellation = true};
                getMessagesWorker.DoWork += getMessagesWorker_DoWork;
                getMessagesWorker.RunWorkerCompleted += getMessagesWorker_RunWorkerCompleted;
            }

            // Ticks on the UI thread every 300 ms while rows arrive, publishing the count and
            // re-sorting.
            m_timer = new Timer();
            m_timer.Interval = 300;
            m_timer.Tick += timer_Tick;
            m_timer.Tag = getMessagesWorker;
            m_timer.Start();

            getMessagesWorker.RunWorkerAsync(m_timer);

            // Clears the preview until a row is selected again.
            webBrowser.DocumentText = string.Empty;
        }

        /// <summary>
        /// Focused row and its index, remembered across sorts so Sort can move focus to the same
        /// message after reordering; the index is -1 when nothing is focused.
        /// </summary>
        private ListRow m_currentFocusedMessage;
        private int m_currentFocusedItemIndex;

        /// <summary>
        /// Renders only when exactly one row is selected, and skips the work when the attachments
        /// tab already holds that row. The message file is parsed with MimeKit, turned into HTML by
        /// PreparedMessage and shown in the browser, all under the lock so the selected index maps
        /// into the same list the view shows.
        /// </summary>
        private void PreviewSelectedMessage()
        {
            if (listView.SelectedIndices.Count != 1) return;

            ListRow currentSelectedMessage;
            lock (m_lockStoredMessages)
            {
                currentSelectedMessage = m_storedMessages.ToList()[listView.SelectedIndices[0]];
                if (attachmentsPreview.MessageInfo == currentSelectedMessage) return;

                using (var fileStream = File.Open(currentSelectedMessage.MessageFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var message = MimeMessage.Load(fileStream);
                    var preparedMessage = new PreparedMessage();
                    preparedMessage.PrepareHtml(message);
                    webBrowser.DocumentText = preparedMessage.HtmlMessage;
                    attachmentsPreview.MessageInfo = currentSelectedMessage;
                }
            }
        }

        /// <summary>
        /// Combo entry pairing a label's title with its folder; ToString supplies the text the
        /// combo displays.
        /// </summary>
        public class LabelItem
        {
            public string Label;
            public MailboxFolder Folder;

            public override string ToString()
            {
                return Label;
            }
        }

        private void cmbLabel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast holds because FillLabelComboBox adds only LabelItem entries.
            ShowMessages(((LabelItem)cmbLabel.SelectedItem).Folder);
        }

        /// <summary>
        /// Gives Subject the width left over. With a list 810 wide, 3D border width b and no
        /// vertical scrollbar: 810 - 2b - (200 + 200 + 150 + 100) - 1 = 159 - 2b; a visible
        /// scrollbar takes its width off as well.
        /// </summary>
        private void listView_SizeChanged(object sender, EventArgs e)
        {
            columnSubject.Width = listView.Width - SystemInformation.Border3DSize.Width*2 - columnFrom.Width -
                                  columnTo.Width - columnSent.Width - columnSize.Width - 1 -
                                  (SortableListView.IsVerticalScrollBarVisible(listView)
                                      ? SystemInformation.VerticalScrollBarWidth
                                      : 0);

            listView.Init();
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            PreviewSelectedMessage();
        }

        /// <summary>
        /// Called by the virtual list for each row it needs. An index past the stored rows, or an
        /// empty list as happens right after a new load resets it, gets a blank row with the same
        /// five columns.
        /// </summary>
        private void listView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            ListRow item;
            lock (m_lockStoredMessages)
            {
                if (e.ItemIndex >= m_storedMessages.Count() || !m_storedMessages.Any())
                {
                    e.Item = new ListViewItem("", 0);
                    e.Item.SubItems.Add("");
                    e.Item.SubItems.Add("");
                    e.Item.SubItems.Add("");
                    e.Item.SubItems.Add("");
                    return;
                }

                item = m_storedMessages.ToList()[e.ItemIndex];

                var listViewItem = new ListViewItem(item.From, item.HasAttachments ? 1 : 0);
                listViewItem.SubItems.Add(item.Subject);
                listViewItem.SubItems.Add(item.To);
                listViewItem.SubItems.Add(item.Sent.ToString());
                listViewItem.SubItems.Add(FormatHelper.Format(item.MsgLength));
                // The Tag lets SelectedMessages and Sort map a view item back to its row.
                listViewItem.Tag = item;
                // Virtual items are rebuilt on each request, so the remembered focused index is
                // marked selected and focused here again.
                if (e.ItemIndex == m_currentFocusedItemIndex)
                {
                    listViewItem.Selected = true;
                    listViewItem.Focused = true;
                }
                else
                {
                    listViewItem.Focused = false;
                }
                e.Item = listViewItem;
            }
        }

        private void listView_SearchForVirtualItem(object sender, SearchForVirtualItemEventArgs e)
        {
        }

        private bool m_resetTopItem;

        /// <summary>
        /// Reads the count under the lock, updates the status text and VirtualListSize, then sorts
        /// so rows arriving in service order show up sorted.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            int counter;
            lock (m_lockStoredMessages)
            {
                counter = m_storedMessages.Count();
            }

            toolStripStatusTotal.Text = string.Format("Total in {0}: {1}", m_currentMailboxFolder.Title, counter);
            listView.VirtualListSize = counter;
            Sort();
        }

        private Timer m_timer;

        /// <summary>
        /// Runs on a worker thread: starts a fresh list, then adds each row from
        /// service.GetMessages under the lock. Cancellation is checked between rows; when set, the
        /// load stops and the timer is stopped.
        /// </summary>
        private void getMessagesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            lock (m_lockStoredMessages)
            {
                m_storedMessages = new List<ListRow>();
            }


            GoogleAuthService service = ServiceLocator.Instance;
            int messagesCount;
            foreach (var message in service.GetMessages(m_currentMailboxFolder, out messagesCount))
            {
                if (worker != null && worker.CancellationPending)
                {
                    e.Cancel = true;
                    StopTimer((Timer)e.Argument);
                    break;
                }
                lock (m_lockStoredMessages)
                {
                    m_storedMessages.Add(message);
                }
            }
            StopTimer((Timer)e.Argument);
        }

        /// <summary>
        /// Invoke blocks the worker until the UI thread has stopped the timer and run one last
        /// tick, so the final count and sort appear after the stream ends.
        /// </summary>
        private void StopTimer(Timer timer)
        {
            Invoke(new MethodInvoker(() =>
            {
                timer.Stop();

                timer_Tick(null, EventArgs.Empty);
            }));
        }

        private void getMessagesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Clicking the sorted column again flips its direction; clicking another column sorts it
        /// ascending. For example, clicking Sent twice sorts it ascending, then descending.
        /// </summary>
        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (m_sorter == null)
            {
                return;
            }

            // Trying to recognize the clicked column
            if (e.Column == m_sorter.SortColumn)
            {
                // Setting the sort order to descending 
                // when same column clicked again
                m_sorter.SortDirection = m_sorter.SortDirection == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                // Sets the column number, 
                // sets the sort order to ascending when clicede the first time
                m_sorter.SortColumn = e.Column;
                m_sorter.SortDirection = SortOrder.Ascending;
            }

            // Start the sort with the list class
            Sort();
        }

        /// <summary>
        /// Holds the sort column and direction, and is the comparer passed to List.Sort.
        /// </summary>
        private readonly ListItemSorter m_sorter = new ListItemSorter();

        /// <summary>
        /// Remembers the focused row and its index, sorts the rows in place and updates the header
        /// icons. If that row has moved, selection and focus follow it: a message focused at index
        /// 3 that sorts to index 10 leaves only 10 selected and focused.
        /// </summary>
        private void Sort()
        {
            // If no Listviewer created
            if (m_sorter == null)
            {
                return;
            }

            ListViewItem focusedItem;
            lock (m_lockStoredMessages)
            {
                focusedItem = listView.FocusedItem;
                m_currentFocusedItemIndex = focusedItem == null
                    ? -1
                    : focusedItem.Index;
                if (focusedItem != null)
                {
                    m_currentFocusedMessage = focusedItem.Tag as ListRow;
                }

                // Sorting the data 
                m_storedMessages.Sort(m_sorter);
                for (int i = 0; i < listView.Columns.Count; i++)
                {
                    SortableListView.SetSortIcon(listView, i, i == m_sorter.SortColumn
                        ? m_sorter.SortDirection
                        : SortOrder.None);
                }

                int newFocusedItemIndex = m_storedMessages.IndexOf(m_currentFocusedMessage);
                if (focusedItem != null && newFocusedItemIndex >= 0 && m_currentFocusedItemIndex != newFocusedItemIndex)
                {
                    focusedItem.Focused = false;
                    m_currentFocusedItemIndex =
                        m_storedMessages.IndexOf(m_currentFocusedMessage);
                    listView.SelectedIndices.Clear();
                    listView.SelectedIndices.Add(m_currentFocusedItemIndex);
                    listView.Items[m_currentFocusedItemIndex].Focused = true;
                    // Scrolls to the moved row only once the timer has stopped, so the view does
                    // not jump while rows are still loading.
                    if (!m_timer.Enabled)
                    {
                        listView.EnsureVisible(m_currentFocusedItemIndex);
                    }
                }
            }


            // Redraws after the lock is released; redrawing requests rows through
            // RetrieveVirtualItem, which takes the lock itself.
            listView.Refresh();
        }

        /// <summary>
        /// Maps each selected index to its row through the item's Tag.
        /// </summary>
        private IList<ListRow> SelectedMessages
        {
            get
            {
                var list = new List<ListRow>(listView.SelectedIndices.Count);
                foreach (var index in listView.SelectedIndices)
                {
                    var listViewItem = listView.Items[(int) index];
                    var messageInfo = (ListRow)listViewItem.Tag;
                    list.Add(messageInfo);
                }
                return list;
            }
        }

        private void restoreMessagesMenuItem_Click(object sender, EventArgs e)
        {
            IList<ListRow> list = SelectedMessages;

            // Restoring is refused with a warning while the service reports a backup as started.
            if (Service.IsStarted())
            {
                NotRegisteredMessage.ShowDialog(this, false, Properties.Resources.WarningTextBackupInProgress);
                return;
            }
            RestoringMessagesDialog.ShowDialog(this, list);
        }

        protected virtual void ShowContextMenu(Point location)
        {
            messagesContextMenu.Show(listView, location);
        }

        private void listView_MouseClick(object sender, MouseEventArgs e)
        {
            // The menu opens only on a right click with a focused item and at least one selected
            // row.
            if (e.Button == MouseButtons.Right)
            {
                if (listView.FocusedItem != null && listView.SelectedIndices.Count > 0)
                {
                    ShowContextMenu(e.Location);
                }
            }
        }

        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
            if (listView.FocusedItem != null && listView.SelectedIndices.Count > 0)
            {
                // Apps or Shift+F10 opens the menu from the keyboard below the focused item if it
                // is selected, else the first selected. It is shifted 18 pixels right, the
                // 16-pixel icon width plus 2.
                if (e.KeyCode == Keys.Apps || (e.Shift && e.KeyCode == Keys.F10))
                {
                    ListViewItem currentItem = listView.FocusedItem.Selected 
                        ? listView.FocusedItem 
                        : listView.Items[listView.SelectedIndices[0]];
                    ShowContextMenu(new Point(currentItem.Bounds.Left + 16 + 2, currentItem.Bounds.Bottom));
                }
            }
        }
    }
}
