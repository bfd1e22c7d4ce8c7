/*
 * Shows a borderless about dialog with the product description and version, and links that open a
 * web page and the application's log folder. InitializeComponent builds the controls with a
 * FixedSingle border, and the constructor then removes that border. Without a system border, the
 * Paint handler draws a one-pixel frame instead. The static Show helper opens the dialog modally
 * over an owner, and the close button ends it with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SelroNix.GoogleApps.GMailBackup.Console.Properties;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Helpers;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Properties;

namespace SelroNix.GoogleApps.GMailBackup.Console.Dialogs
{
    public class About : BaseForm
    {
        private IContainer components;
        private Button btnClose;
        private PictureBox pbLogo;
        private Label lbProductName;
        private Label lbVersion;
        private LinkLabel lnkWebSite;
        private LinkLabel lnkLogFolder;

        public About()
        {
            InitializeComponent();

            // This must run after InitializeComponent, which sets FixedSingle; if the order is
            // swapped, the designer value wins.
            FormBorderStyle = FormBorderStyle.None;

            // Fills the description template with the group, name and version, in that order.
            lbProductName.Text = string.Format(
                Labels.ApplicationDescription, Configuration.ApplicationGroup, Configuration.ApplicationName,
                Configuration.ApplicationVersion);
            lbVersion.Text = Labels.ProductVersion + Assembly.Version;
        }

        public static void Show(IWin32Window owner)
        {
            var f = new About();
            f.ShowDialog(owner);
        }

        private void lnkWebSite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(Labels.BusinessPage);
        }

        private void lnkLogFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The log folder is resolved under the application's startup directory. If opening
                // it throws, the error is logged and shown to the user instead of being passed on.
                Process.Start(Path.Combine(System.Windows.Forms.Application.StartupPath, Labels.LogDirectory));
            }
            catch (Exception ex)
            {
                Logger.Error(Messages.ErrorAtOpening, ex);
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void AboutForm_Paint(object sender, PaintEventArgs e)
        {
            // Width and height are reduced by one because DrawRectangle covers width + 1 pixels.
            // For example, on a 300-pixel-wide area the frame spans x = 0 to 299 and stays
            // visible.
            using (var pen = new Pen(Color.FromArgb(0, 149, 204), 1))
                e.Graphics.DrawRectangle(pen, DisplayRectangle.X, DisplayRectangle.Y,
                    DisplayRectangle.Width - 1, DisplayRectangle.Height - 1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Applies layout and text from the form's resources, gives the close button an OK result
        /// so clicking it ends the modal dialog, and wires both link handlers and the Paint frame.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(About));
            btnClose = new Button();
            pbLogo = new PictureBox();
            lbProductName = new Label();
            lbVersion = new Label();
            lnkWebSite = new LinkLabel();
            lnkLogFolder = new LinkLabel();
            ((ISupportInitialize)(pbLogo)).BeginInit();
            SuspendLayout();
            resources.ApplyResources(btnClose, "btnClose");
            btnClose.DialogResult = DialogResult.OK;
            btnClose.ForeColor = Color.FromArgb(0, 149, 204);
            btnClose.Name = "btnClose";
            btnClose.UseVisualStyleBackColor = true;
            pbLogo.Image = Properties.Resources.aboutLogo;
            resources.ApplyResources(pbLogo, "pbLogo");
            pbLogo.Name = "pbLogo";
            pbLogo.TabStop = false;
            resources.ApplyResources(lbProductName, "lbProductName");
            lbProductName.Name = "lbProductName";
            resources.ApplyResources(lbVersion, "lbVersion");
            lbVersion.Name = "lbVersion";
            resources.ApplyResources(lnkWebSite, "lnkWebSite");
            lnkWebSite.LinkColor = Color.DarkTurquoise;
            lnkWebSite.Name = "lnkWebSite";
            lnkWebSite.TabStop = true;
            lnkWebSite.LinkClicked += lnkWebSite_LinkClicked;
            resources.ApplyResources(lnkLogFolder, "lnkLogFolder");
            lnkLogFolder.LinkColor = Color.DarkTurquoise;
            lnkLogFolder.Name = "lnkLogFolder";
            lnkLogFolder.TabStop = true;
            lnkLogFolder.UseCompatibleTextRendering = true;
            lnkLogFolder.LinkClicked += lnkLogFolder_LinkClicked;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(lnkLogFolder);
            Controls.Add(lnkWebSite);
            Controls.Add(lbVersion);
            Controls.Add(lbProductName);
            Controls.Add(btnClose);
            Controls.Add(pbLogo);
            ForeColor = Color.FromArgb(0, 149, 204);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "AboutForm";
            Opacity = 0.95D;
            ShowInTaskbar = false;
            Paint += AboutForm_Paint;
            ((ISupportInitialize)(pbLogo)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
