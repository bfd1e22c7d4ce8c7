namespace SelroNix.GoogleApps.GMailBackup.Console.Controls.Options
{
    partial class LoggingOptions
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoggingOptions));
            this.lblLogLevel = new System.Windows.Forms.Label();
            this.lblLogFile = new System.Windows.Forms.Label();
            this.cmbLogLevel = new System.Windows.Forms.ComboBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtLogFile = new System.Windows.Forms.TextBox();
            this.lnkPreviewLog = new System.Windows.Forms.LinkLabel();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Controls.Add(this.lnkPreviewLog);
            this.panel.Controls.Add(this.btnBrowse);
            this.panel.Controls.Add(this.txtLogFile);
            this.panel.Controls.Add(this.cmbLogLevel);
            this.panel.Controls.Add(this.lblLogFile);
            this.panel.Controls.Add(this.lblLogLevel);
            // 
            // lblLogLevel
            // 
            resources.ApplyResources(this.lblLogLevel, "lblLogLevel");
            this.lblLogLevel.Name = "lblLogLevel";
            // 
            // lblLogFile
            // 
            resources.ApplyResources(this.lblLogFile, "lblLogFile");
            this.lblLogFile.Name = "lblLogFile";
            // 
            // cmbLogLevel
            // 
            resources.ApplyResources(this.cmbLogLevel, "cmbLogLevel");
            this.cmbLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLogLevel.FormattingEnabled = true;
            this.cmbLogLevel.Name = "cmbLogLevel";
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtLogFile
            // 
            resources.ApplyResources(this.txtLogFile, "txtLogFile");
            this.txtLogFile.Name = "txtLogFile";
            this.txtLogFile.TextChanged += new System.EventHandler(this.txtLogFile_TextChanged);
            // 
            // lnkPreviewLog
            // 
            resources.ApplyResources(this.lnkPreviewLog, "lnkPreviewLog");
            this.lnkPreviewLog.Name = "lnkPreviewLog";
            this.lnkPreviewLog.TabStop = true;
            this.lnkPreviewLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkPreviewLog_LinkClicked);
            // 
            // LoggingOptions
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "LoggingOptions";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblLogLevel;
        private System.Windows.Forms.Label lblLogFile;
        private System.Windows.Forms.ComboBox cmbLogLevel;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.TextBox txtLogFile;
        private System.Windows.Forms.LinkLabel lnkPreviewLog;
    }
}
