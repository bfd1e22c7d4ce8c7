/*
 * Edits the logging settings through a drop-down of four levels and a log file path, which can be
 * typed or picked in a save dialog. A link opens the log file when it exists. The combo holds
 * LogLevelItem wrappers, so the LogLevel getter unwraps the selected entry while its setter passes
 * a raw LoggingLevel, relying on LogLevelItem.Equals to match it. Path edits raise OnChanged.
 * IsValid reports an empty path through the base class's error-message and invalid-control fields.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;

namespace SelroNix.GoogleApps.GMailBackup.Console.Controls.Options
{
    [Obfuscation]
    public partial class LoggingOptions : BaseOptions
    {
        public LoggingLevel LogLevel
        {
            get { return ((LogLevelItem)(cmbLogLevel.SelectedItem)).GetLevel(); }
            set { cmbLogLevel.SelectedItem = value; }
        }
        public string LogFile
        {
            // The text is trimmed, so a path of only spaces counts as empty for IsValid and for
            // the preview link.
            get { return txtLogFile.Text.Trim(); }
            set { txtLogFile.Text = value; }
        }

        #region Base Members

        public override bool IsValid
        {
            get
            {
                if (String.IsNullOrEmpty(LogFile))
                {
                    m_errorMessage = SelroNix.GoogleApps.GMailBackup.Console.Properties.Resources.strLogFileIsNotSpecified;
                    m_invalidControl = txtLogFile;
                    return false;
                }
                return true;
            }
        }

        #endregion

        public LoggingOptions()
            :
            base()
        {
            InitializeComponent();
            FillLogLevelComboBox();
        }
        private void FillLogLevelComboBox()
        {
            // Clearing first keeps a repeated fill from duplicating entries. "No log" is stored as
            // (LoggingLevel)Int32.MaxValue rather than as a named level.
            cmbLogLevel.Items.Clear();
            cmbLogLevel.Items.Add(new LogLevelItem((LoggingLevel)Int32.MaxValue, "No log"));
            cmbLogLevel.Items.Add(new LogLevelItem(LoggingLevel.Low, "Low level"));
            cmbLogLevel.Items.Add(new LogLevelItem(LoggingLevel.High, "High level"));
            cmbLogLevel.Items.Add(new LogLevelItem(LoggingLevel.Debug, "Debug level"));
        }

        private void txtLogFile_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }
        private void lnkPreviewLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FileInfo logFile = String.IsNullOrEmpty(LogFile) ? null : new FileInfo(LogFile);
            // Nothing opens unless the path is non-empty and the file exists, and the cursor is
            // reset to the default in every case.
            if (logFile != null && logFile.Exists)
            {
                ProcessStartInfo info = new ProcessStartInfo(logFile.FullName);
                try
                {
                    Process.Start(info);
                }
                catch (Exception error)
                {
                    // A launch failure is shown in a message box titled with this control's Text.
                    MessageBox.Show(this, error.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Cursor = Cursors.Default;
                }
            }
            this.Cursor = Cursors.Default;
        }
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.AddExtension = true;
                // With AddExtension set, a name typed without an extension gets ".log" appended.
                saveFileDialog.DefaultExt = "log";
                if (!String.IsNullOrEmpty(LogFile))
                    saveFileDialog.InitialDirectory = new FileInfo(LogFile).Directory.FullName;
                saveFileDialog.ShowHelp = false;
                saveFileDialog.Title = String.Format("Select target file for {0} logging", SelroNix.GoogleApps.GMailBackup.Console.Properties.Resources.ProductName);

                DialogResult dialogResult = saveFileDialog.ShowDialog(this);
                // Assigning LogFile updates the text box, whose TextChanged handler raises
                // OnChanged.
                if (dialogResult == DialogResult.OK)
                    LogFile = saveFileDialog.FileName;
            }
        }
        private class LogLevelItem
        {
            private readonly LoggingLevel _value;
            private readonly String _name;

            public LoggingLevel GetLevel() { return _value; }

            public LogLevelItem(LoggingLevel value, String name)
            {
                this._value = value;
                this._name = name;
            }

            public override bool Equals(object obj)
            {
                if (obj is LogLevelItem)
                    return GetLevel() == ((LogLevelItem)obj).GetLevel();
                else if (obj is LoggingLevel)
                {
                    LoggingLevel value = (LoggingLevel)obj;
                    // Technical, Low and Error all match the "Low level" entry. Setting LogLevel
                    // to Error therefore selects that entry, and reading it back returns Low.
                    if (value == LoggingLevel.Technical || value == LoggingLevel.Low || value == LoggingLevel.Error)
                        return GetLevel() == LoggingLevel.Low;
                    return GetLevel() == value;
                }
                // Any other object falls back to reference equality.
                return base.Equals(obj);
            }
            /// <summary>
            /// The combo shows each entry's ToString, so this supplies the display name.
            /// </summary>
            public override string ToString()
            {
                return _name;
            }
        }
    }
}
