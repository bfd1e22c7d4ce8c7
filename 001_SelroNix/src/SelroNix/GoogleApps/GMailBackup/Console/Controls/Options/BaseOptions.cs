/*
 * Forms the base for option pages: each page puts its controls on the protected panel, overrides
 * IsValid, and raises Changed through OnChanged when the user edits something. A failing IsValid
 * stores an error text and a control, which ShowErrorMessage shows in a message box before moving
 * focus to that control.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace SelroNix.GoogleApps.GMailBackup.Console.Controls.Options
{
    [Obfuscation]
    public class BaseOptions : UserControl
    {
        /// <summary>
        /// Set by subclasses when IsValid fails, and read by ShowErrorMessage.
        /// </summary>
        protected string m_errorMessage;
        protected Control m_invalidControl;

        private IContainer components = null;

        public event EventHandler Changed;

        /// <summary>
        /// The base page has nothing to check, so it always reports true.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                return true;
            }
        }

        public BaseOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Meant to be called after IsValid returned false. The control must be on a form, because
        /// that form is used both as the owner and for the caption.
        /// </summary>
        public virtual void ShowErrorMessage()
        {
            if (string.IsNullOrEmpty(m_errorMessage))
            {
                Logger.Error("BaseOptions: error message is empty");
                return;
            }
            MessageBox.Show(FindForm(), m_errorMessage, FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            if (m_invalidControl != null)
            {
                // Focuses the invalid control, and for a text box selects all its text so the user
                // can retype it at once.
                m_invalidControl.Select();
                if (m_invalidControl is TextBox)
                    ((TextBox)m_invalidControl).SelectAll();
            }
        }

        /// <summary>
        /// Raises Changed only when at least one handler is attached.
        /// </summary>
        protected void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseOptions));
            this.panel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel
            // 
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel);
            this.Name = "BaseOptions";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Protected so that subclasses can add their own controls into this container.
        /// </summary>
        protected Panel panel;
    }
}
