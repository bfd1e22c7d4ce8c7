/*
 * Asks the user what to do when a file about to be written already exists: skip, overwrite,
 * overwrite if newer, or rename. PromptForAction puts the folder and file name into the message,
 * shows the form modally, then reads back the chosen action and the apply-to-all checkbox. All
 * four action buttons share one click handler that records which button was pressed and closes the
 * form.
 */
using System.Windows.Forms;
using System;

namespace SelroNix.GoogleApps.GMailBackup.Console.Dialogs
{
  public class FileExistsActionDialog : BaseForm
  {
    private System.ComponentModel.IContainer components;
    private Button skipButton;
    private TextBox messageTextBox;
    private Button overwriteIfNewerButton;
    private Button overwriteButton;
    private Button renameButton;
    private CheckBox applyToAllCheckBox;
    /// <summary>
    /// Starts as skip, so a close that does not come from an action button still returns skip.
    /// </summary>
    private ListRow.FileExistsChoice selectedAction = ListRow.FileExistsChoice.fileExistsSkip;

    public FileExistsActionDialog()
    {
      InitializeComponent();
    }

    public static ListRow.FileExistsChoice PromptForAction(IWin32Window owner, string destinationFolder, string fileName,
        out bool applyChanges)
    {
      using (FileExistsActionDialog f = new FileExistsActionDialog())
      {
        f.messageTextBox.Text = String.Format(ResourceStrings.FileExistsMessageFormat(), destinationFolder, fileName);

        f.ShowDialog(owner);
        // Both results are read after ShowDialog returns but before the using block disposes the
        // form.
        applyChanges = f.applyToAllCheckBox.Checked;
        return f.selectedAction;
      }
    }

    /// <summary>
    /// Matches the sender against each button by reference; an unknown sender leaves the previous
    /// choice in place and still closes.
    /// </summary>
    private void OnActionButtonClick(object sender, EventArgs e)
    {
      if (sender == skipButton)
        selectedAction = ListRow.FileExistsChoice.fileExistsSkip;
      else if (sender == overwriteButton)
        selectedAction = ListRow.FileExistsChoice.fileExistsOverwrite;
      else if (sender == overwriteIfNewerButton)
        selectedAction = ListRow.FileExistsChoice.fileExistsOverwriteIfNewer;
      else if (sender == renameButton)
        selectedAction = ListRow.FileExistsChoice.fileExistsAutoRename;
      Close();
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

    private void InitializeComponent()
    {
      this.skipButton = new System.Windows.Forms.Button();
      this.messageTextBox = new System.Windows.Forms.TextBox();
      this.overwriteIfNewerButton = new System.Windows.Forms.Button();
      this.overwriteButton = new System.Windows.Forms.Button();
      this.renameButton = new System.Windows.Forms.Button();
      this.applyToAllCheckBox = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      this.skipButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.skipButton.Location = new System.Drawing.Point(44, 126);
      this.skipButton.Name = ResourceStrings.SkipButtonName();
      this.skipButton.Size = new System.Drawing.Size(75, 23);
      this.skipButton.TabIndex = 0;
      this.skipButton.Text = ResourceStrings.SkipButtonText();
      this.skipButton.UseVisualStyleBackColor = true;
      this.skipButton.Click += new EventHandler(this.OnActionButtonClick);
      this.messageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.messageTextBox.Location = new System.Drawing.Point(44, 30);
      this.messageTextBox.Multiline = true;
      this.messageTextBox.Name = ResourceStrings.MessageTextBoxName();
      this.messageTextBox.ReadOnly = true;
      this.messageTextBox.Size = new System.Drawing.Size(330, 57);
      this.messageTextBox.TabIndex = 1;
      this.messageTextBox.Text = ResourceStrings.FileExistsMessageText();
      this.overwriteIfNewerButton.Location = new System.Drawing.Point(125, 126);
      this.overwriteIfNewerButton.Name = ResourceStrings.OverwriteIfNewerButtonName();
      this.overwriteIfNewerButton.Size = new System.Drawing.Size(75, 23);
      this.overwriteIfNewerButton.TabIndex = 0;
      this.overwriteIfNewerButton.Text = ResourceStrings.OverwriteIfNewerButtonText();
      this.overwriteIfNewerButton.UseVisualStyleBackColor = true;
      this.overwriteIfNewerButton.Click += new EventHandler(this.OnActionButtonClick);
      this.overwriteButton.Location = new System.Drawing.Point(206, 126);
      this.overwriteButton.Name = ResourceStrings.OverwriteButtonName();
      this.overwriteButton.Size = new System.Drawing.Size(75, 23);
      this.overwriteButton.TabIndex = 0;
      this.overwriteButton.Text = ResourceStrings.OverwriteButtonText();
      this.overwriteButton.UseVisualStyleBackColor = true;
      this.overwriteButton.Click += new EventHandler(this.OnActionButtonClick);
      this.renameButton.Location = new System.Drawing.Point(287, 126);
      this.renameButton.Name = ResourceStrings.RenameButtonName();
      this.renameButton.Size = new System.Drawing.Size(75, 23);
      this.renameButton.TabIndex = 0;
      this.renameButton.Text = ResourceStrings.RenameButtonText();
      this.renameButton.UseVisualStyleBackColor = true;
      this.renameButton.Click += new EventHandler(this.OnActionButtonClick);
      this.applyToAllCheckBox.AutoSize = true;
      this.applyToAllCheckBox.Location = new System.Drawing.Point(44, 83);
      this.applyToAllCheckBox.Name = ResourceStrings.ApplyToAllCheckBoxName();
      this.applyToAllCheckBox.Size = new System.Drawing.Size(115, 17);
      this.applyToAllCheckBox.TabIndex = 2;
      this.applyToAllCheckBox.Text = ResourceStrings.ApplyToAllCheckBoxText();
      this.applyToAllCheckBox.UseVisualStyleBackColor = true;
      this.AcceptButton = this.skipButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.skipButton;
      this.ClientSize = new System.Drawing.Size(401, 172);
      this.ControlBox = false;
      this.Controls.Add(this.applyToAllCheckBox);
      this.Controls.Add(this.messageTextBox);
      this.Controls.Add(this.renameButton);
      this.Controls.Add(this.overwriteButton);
      this.Controls.Add(this.overwriteIfNewerButton);
      this.Controls.Add(this.skipButton);
      this.Name = ResourceStrings.FileExistsActionDialogName();
      this.Text = ResourceStrings.FileExistsActionDialogName();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
