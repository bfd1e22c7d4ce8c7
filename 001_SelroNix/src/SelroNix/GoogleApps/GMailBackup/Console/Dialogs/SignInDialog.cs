/*
 * Collects a Google authorization code that the user copies by hand. The Open button builds the
 * authorization address from the typed e-mail and the service's scopes. It shows the address in a
 * read-only box and tries to open it with the system's default handler. AskForCode shows the form
 * modally. It returns the trimmed code only when OK was chosen and the code box is not blank.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SelroNix.GoogleApps.GMailBackup.Console.Dialogs
{
    /// <summary>
    /// The authorization code flow's manual step: opens Google's sign-in page for the address and
    /// takes the code the page shows.
    /// </summary>
    public class SignInDialog : BaseForm
    {
        private readonly TextBox m_email = new TextBox { Location = new Point(90, 12), Size = new Size(290, 20) };
        private readonly Button m_open = new Button { Text = "Open sign-in page", Location = new Point(90, 38), Size = new Size(130, 23) };
        private readonly TextBox m_url = new TextBox { Location = new Point(12, 68), Size = new Size(368, 20), ReadOnly = true };
        private readonly TextBox m_code = new TextBox { Name = "code", Location = new Point(90, 96), Size = new Size(290, 20) };
        private readonly Button m_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(224, 128), Size = new Size(75, 23) };
        private readonly Button m_cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(305, 128), Size = new Size(75, 23) };

        public SignInDialog(string email)
        {
            Text = "Google sign-in";
            ClientSize = new Size(392, 163);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            m_email.Text = email;
            m_open.Click += Open_Click;
            AcceptButton = m_ok;
            CancelButton = m_cancel;
            Controls.AddRange(new Control[] {
                new Label { Text = "Address:", Location = new Point(12, 15), AutoSize = true }, m_email, m_open, m_url,
                new Label { Text = "Code:", Location = new Point(12, 99), AutoSize = true }, m_code, m_ok, m_cancel });
        }

        /// <summary>
        /// The code the user entered, or null when cancelled.
        /// </summary>
        public static string AskForCode(IWin32Window owner, string email)
        {
            using (var f = new SignInDialog(email))
                return f.ShowDialog(owner) == DialogResult.OK && f.m_code.Text.Trim().Length > 0 ? f.m_code.Text.Trim() : null;
        }

        private void Open_Click(object sender, EventArgs e)
        {
            // The address is rebuilt from the e-mail box on every click, so editing the address
            // and clicking again produces a new sign-in address.
            m_url.Text = OAuthToken.BuildAuthorizationUrl(m_email.Text.Trim(), GoogleAuthService.Scopes);
            try
            {
                // Passing an address to Process.Start hands it to the shell, which opens it in the
                // default browser.
                Process.Start(m_url.Text);
            }
            catch (Exception ex)
            {
                // Without a browser the address stays in the box to be opened by hand.
                Logger.Error("Opening the sign-in page failed", ex);
            }
        }
    }
}
