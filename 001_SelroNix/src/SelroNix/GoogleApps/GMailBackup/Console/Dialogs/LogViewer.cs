/*
 * Lists entries from the current log file in a list view and reloads every five seconds. Each pass
 * reads lines through LogLineReader, splits each one into four fields and parses a timestamp from
 * the first two. Lines that do not parse are gathered and attached to the message of the next
 * entry that does. A pass stops at an entry already shown or at maxEntries. The first load
 * appends; timer ticks insert new entries at the top, then the list is cut back to maxEntries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelroNix.GoogleApps.GMailBackup.Console.Dialogs
{
  public class LogViewer : BaseForm
  {
    private System.ComponentModel.IContainer components;
    private ListView logListView;
    private Timer refreshTimer;
    private ColumnHeader dateColumn;
    private ColumnHeader levelColumn;
    private ColumnHeader messageColumn;
    private ColumnHeader iconColumn;
    /// <summary>
    /// Timestamp of the newest entry read last time; a pass stops at the first entry no newer than
    /// it, as that one and all older ones are already in the list.
    /// </summary>
    private DateTime lastEntryTime = DateTime.MinValue;
    private bool appendItems = true;
    private int maxEntries = 200;

    public LogViewer()
    {
      InitializeComponent();
    }

    private void LoadLogEntries()
    {
      LogLineReader logLines = new LogLineReader(LogFiles.CurrentLogFile());
      int i = 0;
      // Copied before the loop because the first parsed entry overwrites lastEntryTime, yet the
      // cutoff must stay at the previous pass's value.
      DateTime shownUntil = this.lastEntryTime;
      string continuation = string.Empty;
      foreach (string item in logLines)
      {
        // A limit of four parts keeps the separator inside the message field from splitting it
        // further.
        string[] fields = item.Split(new string[] { ResourceStrings.LogFieldSeparator() }, 4, StringSplitOptions.RemoveEmptyEntries);
        DateTime entryTime = DateTime.MinValue;
        if (fields.Length >= 4)
        {
          int index = fields[1].IndexOf(',');
          if (index >= 0)
          {
            // The timestamp is the first field joined to the second field up to its first comma.
            string timestamp = fields[0] + ResourceStrings.LogFieldSeparator() + fields[1].Substring(0, index);
            // Drops a byte order mark that can lead the file's first line.
            timestamp = timestamp.TrimStart(new char[] { '\uFEFF' });
            bool parsed = DateTime.TryParse(timestamp, out entryTime);
            if (item.Length > 23 && parsed)
            {
              if (entryTime <= shownUntil)
                break;
              if (i == 0) this.lastEntryTime = entryTime;
              string level = fields[2];
              string message = fields[3] + continuation;
              if (this.appendItems)
                this.logListView.Items.Add(new ListViewItem(new string[] { ResourceStrings.LogViewerIconColumnText(), entryTime.ToString(), level, message }));
              else
                this.logListView.Items.Insert(i, new ListViewItem(new string[] { ResourceStrings.LogViewerIconColumnText(), entryTime.ToString(), level, message }));
              ++i;
              continuation = string.Empty;
            }
            else
              continuation = ResourceStrings.LogLineJoiner() + item + continuation;
            if (i == this.maxEntries)
              break;
          }
          else
            continuation = ResourceStrings.LogLineJoiner() + item + continuation;
        }
        else
          continuation = ResourceStrings.LogLineJoiner() + item + continuation;
      }
      int lastIndex;
      // Inserts can push the count past the cap; with 200 shown and 5 new, items 200 to 204 are
      // removed from the end.
      if ((lastIndex = this.logListView.Items.Count - 1) >= this.maxEntries)
      {
        for (int index = lastIndex; index >= this.maxEntries; --index)
          this.logListView.Items[index].Remove();
      }
    }

    private void LogViewer_Load(object sender, EventArgs e)
    {
      LoadLogEntries();
    }

    private void RefreshTimer_Tick(object sender, EventArgs e)
    {
      this.appendItems = false;
      LoadLogEntries();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.refreshTimer = new System.Windows.Forms.Timer(this.components);
      this.logListView = new System.Windows.Forms.ListView();
      this.dateColumn = new System.Windows.Forms.ColumnHeader();
      this.levelColumn = new System.Windows.Forms.ColumnHeader();
      this.messageColumn = new System.Windows.Forms.ColumnHeader();
      this.iconColumn = new System.Windows.Forms.ColumnHeader();
      this.SuspendLayout();
      this.refreshTimer.Enabled = true;
      this.refreshTimer.Interval = 5000;
      this.refreshTimer.Tick += new EventHandler(this.RefreshTimer_Tick);
      this.logListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.iconColumn,
            this.dateColumn,
            this.levelColumn,
            this.messageColumn});
      this.logListView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.logListView.Location = new System.Drawing.Point(0, 0);
      this.logListView.Name = ResourceStrings.LogListViewName();
      this.logListView.ShowItemToolTips = true;
      this.logListView.Size = new System.Drawing.Size(817, 454);
      this.logListView.TabIndex = 0;
      this.logListView.UseCompatibleStateImageBehavior = false;
      this.logListView.View = System.Windows.Forms.View.Details;
      this.dateColumn.Text = ResourceStrings.DateColumnText();
      this.dateColumn.Width = 150;
      this.levelColumn.Text = ResourceStrings.LevelColumnText();
      this.messageColumn.Text = ResourceStrings.MessageColumnText();
      this.messageColumn.Width = 500;
      this.iconColumn.Text = ResourceStrings.LogViewerIconColumnText();
      this.iconColumn.Width = 16;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(817, 454);
      this.Controls.Add(this.logListView);
      this.Name = ResourceStrings.LogViewerName();
      this.Text = ResourceStrings.LogViewerName();
      this.Load += new EventHandler(this.LogViewer_Load);
      this.ResumeLayout(false);

    }
  }
}
