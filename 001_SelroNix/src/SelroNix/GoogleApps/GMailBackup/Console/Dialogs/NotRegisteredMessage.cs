/*
 * A fixed-size modal notice that shows a text and, when asked, a Register button. ShowDialog
 * builds, shows and disposes the form in one call. Clicking Register attempts the registration and
 * shows any failure in an error dialog. After the attempt, the text is replaced with the current
 * licence status, and the button is hidden once the licence is valid.
 */
using System;
using System.Windows.Forms;

namespace SelroNix.GoogleApps.GMailBackup.Console.Dialogs
{
    /// <summary>
    /// A notice with an OK button; with offerRegistration it also offers to register the licence,
    /// and shows the licence status after the try.
    /// </summary>
    public class NotRegisteredMessage : BaseForm
    {
        private readonly Label m_text = new Label { Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(376, 60) };
        private readonly Button m_register = new Button { Text = "Register", Location = new System.Drawing.Point(232, 80), Size = new System.Drawing.Size(75, 23) };
        private readonly Button m_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(313, 80), Size = new System.Drawing.Size(75, 23) };

        public NotRegisteredMessage(bool offerRegistration, string text)
        {
            Text = Properties.Resources.ProductName;
            ClientSize = new System.Drawing.Size(400, 115);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            m_text.Text = text;
            m_register.Visible = offerRegistration;
            m_register.Click += Register_Click;
            // The OK button is both the accept and the cancel button, so Enter and Escape both
            // close the notice with DialogResult.OK.
            AcceptButton = CancelButton = m_ok;
            Controls.AddRange(new Control[] { m_text, m_register, m_ok });
        }

        public static void ShowDialog(IWin32Window owner, bool offerRegistration, string text)
        {
            using (var f = new NotRegisteredMessage(offerRegistration, text))
                f.ShowDialog(owner);
        }

        private void Register_Click(object sender, EventArgs e)
        {
            try
            {
                LicenseManager.RegisterLicense();
            }
            catch (Exception ex)
            {
                Logger.Error("Registering the licence failed", ex);
                ErrorDialog.ShowError(this, "Registration", ex.Message);
            }
            // This runs after the try whether registration succeeded or failed, so the text shows
            // the licence as it stands after the attempt.
            m_text.Text = LicenseManager.GetLicenseStatus();
            // After a failed attempt the button stays visible, so the user can try again.
            m_register.Visible = !LicenseManager.HasValidLicense;
        }
    }
}
