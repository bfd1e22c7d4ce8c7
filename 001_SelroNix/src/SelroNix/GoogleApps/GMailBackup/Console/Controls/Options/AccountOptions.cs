/*
 * Presents an account-settings page that lets the user choose between an OAuth sign-in for an
 * installed application and a single Gmail address with a password, and reports the choice and its
 * values to the rest of the program. The two radio buttons decide which of two panels is enabled.
 * Sign-in and sign-out go through the shared auth service, and after each one CheckAuthorization
 * redraws the buttons and the read-only account box from the stored configuration. IsValid records
 * an error message and the control at fault in the base class fields, so ShowErrorMessage can
 * report them later. Every edit or mode switch raises the base Changed event.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;

namespace SelroNix.GoogleApps.GMailBackup.Console.Controls.Options
{
    [Obfuscation]
    public class AccountOptions : BaseOptions
    {
        private IContainer components = null;

        #region Properties

        /// <summary>
        /// Fetched from ServiceLocator on every access instead of being kept in a field.
        /// </summary>
        GoogleAuthService Service
        {
            get { return ServiceLocator.GetAuthService(); }
        }

        /// <summary>
        /// Resolved on every access as well, so changes made elsewhere to the shared configuration
        /// are seen here.
        /// </summary>
        Configuration Configuration
        {
            get { return ServiceLocator.GetConfiguration(); }
        }

        /// <summary>
        /// Hidden from the designer and not serialized, so this value is set only at run time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public Configuration.UsedAccountType AccountType
        {
            get
            {
                // Any state where the OAuth radio is not checked reads as SingleUser.
                return rdbGoogleOAuth.Checked ? Configuration.UsedAccountType.InstalledApplications : Configuration.UsedAccountType.SingleUser;
            }
            set
            {
                // Values other than the two handled cases leave the radio buttons unchanged.
                switch (value)
                {
                    case Configuration.UsedAccountType.InstalledApplications:
                        // The two radio buttons share a container, so checking this one clears the
                        // other. If the other was checked, its CheckedChanged handler also runs.
                        rdbGoogleOAuth.Checked = true;
                        CheckAuthorization();
                        break;

                    case Configuration.UsedAccountType.SingleUser:
                        rdbGmailAccount.Checked = true;
                        break;
                }
            }
        }
        /// <summary>
        /// This mirrors the read-only box, which only CheckAuthorization fills in.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public string GmailAccount
        {
            get { return txtGmailAccount.Text; }
            set
            {
                txtGmailAccount.Text = value; 
            }
        }
        [Browsable(false)]
        [Localizable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool SignOutOnExit
        {
            get { return chkSignOutOnClosing.Checked; }
            set { chkSignOutOnClosing.Checked = value; }
        }
        [Browsable(false)]
        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Email
        {
            // The address is trimmed, so an input of only spaces counts as empty and fails the
            // first check in IsValid.
            get { return txtEmail.Text.Trim(); }
            set { txtEmail.Text = value; }
        }
        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Password
        {
            get { return txtPassword.Text; }
            set { txtPassword.Text = value; }
        }

        #endregion
        
        /// <summary>
        /// Reading this property has side effects: on failure it overwrites m_errorMessage and
        /// m_invalidControl for ShowErrorMessage.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                switch (AccountType)
                {
                    case Configuration.UsedAccountType.InstalledApplications:
                        if (string.IsNullOrEmpty(GmailAccount))
                        {
                            m_errorMessage = SelroNix.GoogleApps.GMailBackup.Console.Properties.Resources.strGmailAccountIsNotSpecified;
                            m_invalidControl = txtGmailAccount;
                            return false;
                        }
                        return true;

                    // For a single user, checks run in this order: an empty address, then a
                    // malformed address, then an empty password. Only the first failure is
                    // reported.
                    default:
                        if (string.IsNullOrEmpty(Email))
                        {
                            m_errorMessage = SelroNix.GoogleApps.GMailBackup.Console.Properties.Resources.strEmailIsNotSpecified;
                            m_invalidControl = txtEmail;
                            return false;
                        }
                        if (!IsEmail(Email))
                        {
                            m_errorMessage = SelroNix.GoogleApps.GMailBackup.Console.Properties.Resources.strAddressIsNotEmail;
                            m_invalidControl = txtEmail;
                            return false;
                        }
                        if (string.IsNullOrEmpty(Password))
                        {
                            m_errorMessage = SelroNix.GoogleApps.GMailBackup.Console.Properties.Resources.strPasswordIsNotSpecified;
                            m_invalidControl = txtPassword;
                            return false;
                        }
                        return true;
                }
            }
        }

        public AccountOptions()
        {
            InitializeComponent();
        }

        public string GetCurrentEmail()
        {
            switch (AccountType) 
            {
                case Configuration.UsedAccountType.InstalledApplications:
                    return GmailAccount;
                case Configuration.UsedAccountType.SingleUser:
                    return Email;
                default:
                    return string.Empty;
            }
        }

        public static bool IsEmail(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            try
            {
                new System.Net.Mail.MailAddress(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void CheckAuthorization() 
        {
            // This reads the stored Configuration.UsedAccount, not the radio buttons. While it is
            // SingleUser, the panel shows the signed-out state.
            if (Service.IsSignInRequired() || Configuration.UsedAccount == Configuration.UsedAccountType.SingleUser)
            {
                btnSignIn.Visible = true;
                btnSignOut.Visible = false;
                txtGmailAccount.Text = string.Empty;
            }
            else
            {
                // The signed-in state shows the address saved in the stored installed-application
                // settings.
                btnSignIn.Visible = false;
                btnSignOut.Visible = true;
                txtGmailAccount.Text = Configuration.InstalledApplicationConfiguration.EMail;
            }
        }

        /// <summary>
        /// Wired only to rdbGmailAccount, but CheckedChanged fires both when it is checked and when
        /// it is cleared, so this handler covers a switch in either direction.
        /// </summary>
        private void rdbGmailAccount_CheckedChanged(object sender, EventArgs e)
        {
            panelGoogleOAuth.Enabled = rdbGoogleOAuth.Checked;
            panelGmailAccount.Enabled = rdbGmailAccount.Checked;
            CheckAuthorization();
            OnChanged();
        }

        private void btnSignIn_Click(object sender, EventArgs e)
        {
            // The stored mode is set before signing in. Otherwise CheckAuthorization would still
            // see SingleUser and show the signed-out state even after a successful sign-in.
            Configuration.UsedAccount = Configuration.UsedAccountType.InstalledApplications;
            Service.SignIn();
            CheckAuthorization();
        }

        private void btnSignOut_Click(object sender, EventArgs e)
        {
            // The buttons and the account box are then redrawn from the service's state after
            // sign-out.
            Service.SignOut();
            CheckAuthorization();
        }

        /// <summary>
        /// Shared by all three text boxes. When CheckAuthorization changes txtGmailAccount, that
        /// also raises Changed.
        /// </summary>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccountOptions));
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.rdbGoogleOAuth = new System.Windows.Forms.RadioButton();
            this.rdbGmailAccount = new System.Windows.Forms.RadioButton();
            this.lblGmailAccount = new System.Windows.Forms.Label();
            this.txtGmailAccount = new System.Windows.Forms.TextBox();
            this.btnSignOut = new System.Windows.Forms.Button();
            this.btnSignIn = new System.Windows.Forms.Button();
            this.chkSignOutOnClosing = new System.Windows.Forms.CheckBox();
            this.panelGoogleOAuth = new System.Windows.Forms.Panel();
            this.panelGmailAccount = new System.Windows.Forms.Panel();
            this.panel.SuspendLayout();
            this.panelGoogleOAuth.SuspendLayout();
            this.panelGmailAccount.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Controls.Add(this.rdbGoogleOAuth);
            this.panel.Controls.Add(this.panelGmailAccount);
            this.panel.Controls.Add(this.panelGoogleOAuth);
            this.panel.Controls.Add(this.rdbGmailAccount);
            resources.ApplyResources(this.panel, "panel");
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // txtEmail
            // 
            resources.ApplyResources(this.txtEmail, "txtEmail");
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // rdbGoogleOAuth
            // 
            resources.ApplyResources(this.rdbGoogleOAuth, "rdbGoogleOAuth");
            this.rdbGoogleOAuth.Checked = true;
            this.rdbGoogleOAuth.Name = "rdbGoogleOAuth";
            this.rdbGoogleOAuth.TabStop = true;
            this.rdbGoogleOAuth.UseVisualStyleBackColor = true;
            // 
            // rdbGmailAccount
            // 
            resources.ApplyResources(this.rdbGmailAccount, "rdbGmailAccount");
            this.rdbGmailAccount.Name = "rdbGmailAccount";
            this.rdbGmailAccount.UseVisualStyleBackColor = true;
            this.rdbGmailAccount.CheckedChanged += new System.EventHandler(this.rdbGmailAccount_CheckedChanged);
            // 
            // lblGmailAccount
            // 
            resources.ApplyResources(this.lblGmailAccount, "lblGmailAccount");
            this.lblGmailAccount.Name = "lblGmailAccount";
            // 
            // txtGmailAccount
            // 
            resources.ApplyResources(this.txtGmailAccount, "txtGmailAccount");
            this.txtGmailAccount.Name = "txtGmailAccount";
            this.txtGmailAccount.ReadOnly = true;
            this.txtGmailAccount.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // btnSignOut
            // 
            resources.ApplyResources(this.btnSignOut, "btnSignOut");
            this.btnSignOut.Name = "btnSignOut";
            this.btnSignOut.UseVisualStyleBackColor = true;
            this.btnSignOut.Click += new System.EventHandler(this.btnSignOut_Click);
            // 
            // btnSignIn
            // 
            resources.ApplyResources(this.btnSignIn, "btnSignIn");
            this.btnSignIn.Name = "btnSignIn";
            this.btnSignIn.UseVisualStyleBackColor = true;
            this.btnSignIn.Click += new System.EventHandler(this.btnSignIn_Click);
            // 
            // chkSignOutOnClosing
            // 
            resources.ApplyResources(this.chkSignOutOnClosing, "chkSignOutOnClosing");
            this.chkSignOutOnClosing.Name = "chkSignOutOnClosing";
            this.chkSignOutOnClosing.UseVisualStyleBackColor = true;
            // 
            // panelGoogleOAuth
            // 
            resources.ApplyResources(this.panelGoogleOAuth, "panelGoogleOAuth");
            this.panelGoogleOAuth.Controls.Add(this.lblGmailAccount);
            this.panelGoogleOAuth.Controls.Add(this.btnSignOut);
            this.panelGoogleOAuth.Controls.Add(this.chkSignOutOnClosing);
            this.panelGoogleOAuth.Controls.Add(this.txtGmailAccount);
            this.panelGoogleOAuth.Controls.Add(this.btnSignIn);
            this.panelGoogleOAuth.Name = "panelGoogleOAuth";
            // 
            // panelGmailAccount
            // 
            resources.ApplyResources(this.panelGmailAccount, "panelGmailAccount");
            this.panelGmailAccount.Controls.Add(this.lblEmail);
            this.panelGmailAccount.Controls.Add(this.txtEmail);
            this.panelGmailAccount.Controls.Add(this.lblPassword);
            this.panelGmailAccount.Controls.Add(this.txtPassword);
            this.panelGmailAccount.Name = "panelGmailAccount";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AccountOptions";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.panelGoogleOAuth.ResumeLayout(false);
            this.panelGoogleOAuth.PerformLayout();
            this.panelGmailAccount.ResumeLayout(false);
            this.panelGmailAccount.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private TextBox txtPassword;
        private Label lblPassword;
        private TextBox txtEmail;
        private Label lblEmail;
        private RadioButton rdbGoogleOAuth;
        private RadioButton rdbGmailAccount;
        /// <summary>
        /// Read-only for the user; its text comes from the stored configuration.
        /// </summary>
        private TextBox txtGmailAccount;
        private Label lblGmailAccount;
        private Button btnSignIn;
        private Button btnSignOut;
        private CheckBox chkSignOutOnClosing;
        private Panel panelGoogleOAuth;
        private Panel panelGmailAccount;
    }
}
