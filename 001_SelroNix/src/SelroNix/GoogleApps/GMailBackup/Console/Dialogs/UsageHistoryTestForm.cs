/*
 * A Windows Forms window that hosts one UsageHistory control and hands usage records straight to
 * it for display; the constructor builds that control, so DisplayHistory works only after
 * construction.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SelroNix.GoogleApps.GMailBackup.Console.Controls;

namespace SelroNix.GoogleApps.GMailBackup.Console.Dialogs
{
    using System;
    using System.ComponentModel;

    [System.Reflection.Obfuscation]
    public class UsageHistoryTestForm : Form
    {
        public UsageHistoryTestForm()
        {
            this.InitializeComponent();
        }

        public void DisplayHistory(IEnumerable<UsageRecord> p_usageHistory)
        {
            this.usageHistory.DisplayHistory(p_usageHistory);
        }

        private void InitializeComponent()
        {
            this.usageHistory = new SelroNix.GoogleApps.GMailBackup.Console.Controls.UsageHistory();
            this.SuspendLayout();
            // 
            // usageHistory
            // 
            this.usageHistory.Location = new System.Drawing.Point(-1, 0);
            this.usageHistory.Name = "usageHistory";
            this.usageHistory.Size = new System.Drawing.Size(720, 237);
            this.usageHistory.TabIndex = 0;
            // 
            // UsageHistoryTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(725, 248);
            this.Controls.Add(this.usageHistory);
            this.Name = "UsageHistoryTestForm";
            this.Text = "UsageHistoryTestForm";
            this.ResumeLayout(false);
        }

        #region Control / Component Declarations

        private IContainer components = null;

        private UsageHistory usageHistory;

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here and only the
            // base form's disposal runs.
            if ((disposing) && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
