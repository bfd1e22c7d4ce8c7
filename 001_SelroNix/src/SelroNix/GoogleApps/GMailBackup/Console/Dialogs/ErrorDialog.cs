/*
 * Shows an error text and title in a fixed-size, top-most modal box with a warning image and one
 * button; ShowError builds the form, fills it in and blocks until it closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SelroNix.GoogleApps.GMailBackup.Console.Dialogs
{
  public class ErrorDialog : BaseForm
  {
    private System.ComponentModel.IContainer components;
    private Button okButton;
    private PictureBox warningPictureBox;
    private TextBox messageTextBox;

    public ErrorDialog()
    {
      InitializeComponent();
    }

    public static void ShowError(IWin32Window owner, string title_p, string error_p)
    {
      // Modal and blocking; returns only after the dialog closes, and disposes the form then.
      using (ErrorDialog f = new ErrorDialog())
      {
        f.messageTextBox.Text = error_p;
        f.Text = title_p;
        f.ShowDialog(owner);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// The one button is both AcceptButton and CancelButton, so Enter, Escape and a click all close
    /// the dialog.
    /// </summary>
    private void InitializeComponent()
    {
      this.okButton = new System.Windows.Forms.Button();
      this.warningPictureBox = new System.Windows.Forms.PictureBox();
      this.messageTextBox = new System.Windows.Forms.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox)).BeginInit();
      this.SuspendLayout();
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.okButton.Location = new System.Drawing.Point(183, 81);
      this.okButton.Name = ResourceStrings.ErrorDialogButtonName();
      this.okButton.Size = new System.Drawing.Size(75, 23);
      this.okButton.TabIndex = 0;
      this.okButton.Text = ResourceStrings.ErrorDialogButtonText();
      this.okButton.UseVisualStyleBackColor = true;
      this.warningPictureBox.Image = global::SelroNix.GoogleApps.GMailBackup.Console.Properties.Resources.warning;
      this.warningPictureBox.Location = new System.Drawing.Point(12, 28);
      this.warningPictureBox.Name = ResourceStrings.ErrorDialogPictureName();
      this.warningPictureBox.Size = new System.Drawing.Size(33, 36);
      this.warningPictureBox.TabIndex = 1;
      this.warningPictureBox.TabStop = false;
      this.messageTextBox.BackColor = System.Drawing.SystemColors.Control;
      this.messageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.messageTextBox.ForeColor = System.Drawing.SystemColors.ControlText;
      this.messageTextBox.Location = new System.Drawing.Point(62, 34);
      this.messageTextBox.Multiline = true;
      this.messageTextBox.Name = ResourceStrings.MessageTextBoxName();
      this.messageTextBox.ReadOnly = true;
      this.messageTextBox.Size = new System.Drawing.Size(371, 30);
      this.messageTextBox.TabIndex = 4;
      this.messageTextBox.Text = ResourceStrings.ErrorDialogMessageText();
      this.AcceptButton = this.okButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.okButton;
      this.ClientSize = new System.Drawing.Size(440, 113);
      this.Controls.Add(this.messageTextBox);
      this.Controls.Add(this.warningPictureBox);
      this.Controls.Add(this.okButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = ResourceStrings.ErrorDialogName();
      this.ShowInTaskbar = false;
      this.TopMost = true;
      ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
