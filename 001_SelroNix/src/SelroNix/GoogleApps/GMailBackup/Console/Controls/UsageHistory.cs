/*
 * Turns stored backup-run records into rows of a five-column details list. UsageRecord copies the
 * fields it needs from a ProcessingRecord when it is constructed. DisplayHistory replaces the
 * whole list with one row per record, formatting times with the short general pattern and end
 * times and sizes through FormatHelper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelroNix.GoogleApps.GMailBackup.MainLogic.DataEngine.DataItems;

namespace SelroNix.GoogleApps.GMailBackup.Console.Controls
{
    /// <summary>
    /// One backup run as the history shows it.
    /// </summary>
    public class UsageRecord
    {
        public UsageRecord(ProcessingRecord record)
        {
            Mode = record.Kind;
            Started = record.Started;
            Ended = record.Ended;
            Bytes = record.Bytes;
            Reason = record.Reason;
        }

        public BackupMode Mode { get; private set; }
        public DateTime Started { get; private set; }
        /// <summary>
        /// Null when a run has no end time; FormatHelper then shows "never".
        /// </summary>
        public DateTime? Ended { get; private set; }
        public long? Bytes { get; private set; }
        public StopReason Reason { get; private set; }
    }

    /// <summary>
    /// The list of backup runs.
    /// </summary>
    public class UsageHistory : UserControl
    {
        private readonly ListView m_list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public UsageHistory()
        {
            foreach (string title in new[] { "Mode", "Started", "Ended", "Bytes", "Stop reason" })
                m_list.Columns.Add(title, 130);
            Controls.Add(m_list);
        }

        public void DisplayHistory(IEnumerable<UsageRecord> p_usageHistory)
        {
            // Clearing first makes each call a full refresh rather than an append.
            m_list.Items.Clear();
            foreach (UsageRecord record in p_usageHistory)
            {
                // Bytes may be null, and then the cell is empty. Otherwise FormatHelper scales the
                // value, so 1536 bytes shows as 1.5 KB.
                m_list.Items.Add(new ListViewItem(new[] {
                    record.Mode.ToString(), record.Started.ToString("g"), FormatHelper.Format(record.Ended),
                    record.Bytes.HasValue ? FormatHelper.Format(record.Bytes.Value) : string.Empty, record.Reason.ToString() }));
            }
        }
    }
}
