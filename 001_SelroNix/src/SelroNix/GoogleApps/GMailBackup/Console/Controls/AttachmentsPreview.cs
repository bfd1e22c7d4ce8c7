/*
 * Lists the file names of one message's attachments and saves all of them into a folder the user
 * picks. Setting MessageInfo refills the list and enables the save button from the message's
 * HasAttachments flag. The button opens a folder browser, and SaveAttachments passes the chosen
 * folder and ResolveClash to the message's own save routine. ResolveClash is the callback for
 * names that already exist in the folder: it turns the dialog's answer into a conflict action,
 * using the folder kept in m_folder. Save failures are logged and shown in an error dialog, so
 * they do not propagate.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SelroNix.GoogleApps.GMailBackup.Console.Dialogs;

namespace SelroNix.GoogleApps.GMailBackup.Console.Controls
{
    /// <summary>
    /// The attachments of the previewed message, saved together into a chosen folder.
    /// </summary>
    public class AttachmentsPreview : UserControl
    {
        private readonly ListView m_list = new ListView { Dock = DockStyle.Fill, View = View.List };
        private readonly Button m_save = new Button { Text = "Save attachments...", Dock = DockStyle.Bottom, Enabled = false };
        /// <summary>
        /// SaveAttachments reads this field, so MessageInfo must be set before saving.
        /// </summary>
        private ListRow m_messageInfo;
        /// <summary>
        /// Kept for ResolveClash, because the callback receives only the attachment name and not
        /// the target folder.
        /// </summary>
        private string m_folder;

        public AttachmentsPreview()
        {
            m_save.Click += (s, e) => ChooseFolderAndSave();
            Controls.Add(m_list);
            Controls.Add(m_save);
        }

        public ListRow MessageInfo
        {
            get { return m_messageInfo; }
            set
            {
                m_messageInfo = value;
                // Clearing first keeps the names of the previously shown message out of the list.
                m_list.Items.Clear();
                // Path.GetFileName keeps only the last path segment, so a stored name such as
                // a/b/report.pdf is listed as report.pdf.
                foreach (MessageAttachments.AttachmentPart part in value.Message.Attachments)
                    m_list.Items.Add(Path.GetFileName(part.FileName));
                // The button follows the message's HasAttachments flag, not the number of items in
                // the list.
                m_save.Enabled = value.HasAttachments;
            }
        }

        private void ChooseFolderAndSave()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                // If the folder browser is cancelled, nothing is saved.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SaveAttachments(dialog.SelectedPath);
            }
        }

        public void SaveAttachments(string folder)
        {
            // Set before saving starts, so ResolveClash sees this folder during the save.
            m_folder = folder;
            try
            {
                m_messageInfo.Message.SaveAttachments(folder, ResolveClash);
            }
            catch (Exception ex)
            {
                Logger.Error("Saving the attachments failed", ex);
                ErrorDialog.ShowError(FindForm(), "Save attachments", ex.Message);
            }
        }

        /// <summary>
        /// Asks what to do with a name that is already in the folder. "If newer" overwrites when the
        /// message was sent after the existing file was written. The answer is reused for the
        /// remaining clashes when "apply to all" is checked.
        /// </summary>
        private MessageAttachments.ConflictAction ResolveClash(string attachmentName, out bool applyToAll)
        {
            // The existing file is looked up by its bare name, the same name the list shows.
            string name = Path.GetFileName(attachmentName);
            switch (FileExistsActionDialog.PromptForAction(FindForm(), m_folder, name, out applyToAll))
            {
                case ListRow.FileExistsChoice.fileExistsOverwrite:
                    return MessageAttachments.ConflictAction.Overwrite;
                case ListRow.FileExistsChoice.fileExistsAutoRename:
                    return MessageAttachments.ConflictAction.Rename;
                case ListRow.FileExistsChoice.fileExistsOverwriteIfNewer:
                    // File.GetLastWriteTime returns local time, so Sent is converted to local time
                    // before comparing. Example: a file written yesterday and a message sent today
                    // gives Overwrite. Equal times give Skip, because the comparison is strict.
                    return File.GetLastWriteTime(Path.Combine(m_folder, name)) < m_messageInfo.Sent.LocalDateTime
                        ? MessageAttachments.ConflictAction.Overwrite
                        : MessageAttachments.ConflictAction.Skip;
                // Skip, and any choice not listed above, maps to Skip.
                default:
                    return MessageAttachments.ConflictAction.Skip;
            }
        }
    }
}
