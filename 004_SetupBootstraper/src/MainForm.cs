/*
 * Runs the installer window for a bootstrapper engine. On load it subscribes to the engine's
 * detect-complete event and starts detection; it also handles the engine's error and progress
 * events. When detection finishes, it picks one of three scenario objects from two inputs: whether
 * the product is installed and whether related bundle information exists. Each later click on the
 * action button calls the scenario's NextStep, and the scenario drives the screens through the
 * internal Show, Set and button methods here. Engine events are moved onto the form's thread with
 * BeginInvoke, and PlanAndApply waits for each engine call to finish before going on.
 */
#region Using directives

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SetupBootstraper.Properties;
using SetupBootstraper.Resources;
using SetupBootstraper.UISequences;

using System; 
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;

using System.Windows.Forms;
using System.Reflection;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

#endregion

namespace SetupBootstraper
{
	public class MainForm : Form
	{
		
		/// <summary>
		/// Builds the controls without attaching a bootstrapper, so BootstrapperApplication stays
		/// null.
		/// </summary>
		public MainForm()
			: base()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The bootstrapper is assigned before InitializeComponent, and assigning it attaches the
		/// Error and Progress handlers.
		/// </summary>
		public MainForm(CustomBootstrapperApplication p_bootstrapperApplication)
			: base()
		{
			this.BootstrapperApplication = p_bootstrapperApplication;

			
			this.BootstrapperApplication.Log("GUI::InitializeComponent()");

			this.InitializeComponent();

			this.BootstrapperApplication.Log("exiting ctor of MainForm");
		}

	
		/// <summary>
		/// Stays null until a detect completion selects a scenario. While it is null, engine errors
		/// go to ProcessError and the action button closes the form.
		/// </summary>
		private Scenario m_scenario;

		private CustomBootstrapperApplication m_bootstrapperApplication;

		/// <summary>
		/// Set only by radio_CheckedChanged, to Uninstall or Repair.
		/// </summary>
		private LaunchAction m_plannedAction;

		/// <summary>
		/// Used by btnAction_Click when no scenario exists; it is assigned in MainForm_Load.
		/// </summary>
		private EventHandler ButtonActionUIClickHandler;

		internal LaunchAction PlannedAction
		{
			get
			{
				return this.m_plannedAction;
			}
		}
		private void MainForm_Load(object sender, EventArgs e)
		{
			this.ButtonActionUIClickHandler = delegate(object p_sender, EventArgs p_args)
			{
				base.Close();
			};

			
			// Subscribed before Detect is started, so the completion event cannot arrive before a
			// handler is attached.
			this.BootstrapperApplication.DetectComplete += this.OnDetectComplete;

			// Without this flag, OnDetectCompleteInvoked returns without choosing a scenario.
			// Clearing it later makes further detect completions do nothing.
			this.EnabledDetectionReaction = true;

			this.BootstrapperApplication.Engine.Detect();
			
			// The caption resource's placeholder receives the product name, and the version is
			// appended in parentheses; for example, "{0} Setup" with version 1.0 gives "Name Setup
			// (1.0)".
			this.Text = String.Format(UserMessages.MainWindowCaption, "PrivaLix GMail Backup Freeware") + " (" + this.BootstrapperApplication.Version +")";
		}


		internal CustomBootstrapperApplication BootstrapperApplication
		{
			[DebuggerNonUserCode]
			get
			{
				return this.m_bootstrapperApplication;
			}
			[DebuggerNonUserCode]
			private set
			{
				// Only one assignment is allowed, so the Error and Progress handlers are never
				// attached twice.
				if (m_bootstrapperApplication != null)
				{
					throw new InvalidOperationException();
				}
				m_bootstrapperApplication = value;
				
				m_bootstrapperApplication.Error += new EventHandler<ErrorEventArgs>(this.OnBootstrapperError);

				m_bootstrapperApplication.Progress += this.OnProgress;
			}
		}

		internal void SetActionButtonText(string p_text)
		{
			this.btnAction.Text = p_text;
		}

		internal void DisableActionButton()
		{
			this.btnAction.Enabled = false;
		}

		internal void EnableActionButton()
		{
			this.btnAction.Enabled = true;
		}

		public void SetResultsText(string p_resultsText)
		{
		}

		public void ShowResultsCheckBox(string p_checkBoxCaption)
		{
			this.checkRunProgram.Text = p_checkBoxCaption;
			this.checkRunProgram.Visible = true;
		}

		public void HideResultCheckBox()
		{
			this.checkRunProgram.Checked = false;
			this.checkRunProgram.Visible = false;
		}


		internal void SetSreenCaption(string p_screenCaptionText, string p_screenComment)
		{
			this.screenCaption.Text = p_screenCaptionText;
			this.screenComment.Text = p_screenComment;
		}

		internal void SetAttentionNote(string p_attentionText, bool p_visible)
		{
			this.attentionNote.Visible = p_visible;
			this.attentionNote.Text = p_attentionText;
		}

		/// <summary>
		/// Once m_scenario is set, errors are not handled here. Before that, ProcessError runs
		/// directly on the form's thread, or is posted there from another thread.
		/// </summary>
		private void OnBootstrapperError(object p_sender, ErrorEventArgs p_errorArgs)
		{
			if (m_scenario == null)
			{
				Action action = ProcessError;
				if (this.InvokeRequired)
					this.BeginInvoke(action);
				else
					action();
			}
		}

		/// <summary>
		/// The message shown comes from BootstrapperApplication.ErrorInfo, not from the event
		/// arguments.
		/// </summary>
		private void ProcessError()
		{
			this.HidePanels();
			this.ShowErrorPanel();
			this.HideCancelButton();
			this.SetActionButtonText(UserMessages.ResultScreen_ActionButtonText);
			this.textStopText.Visible = true;
			this.textStopText.Text = "Error while installing: " + BootstrapperApplication.ErrorInfo.ErrorMessage;
			
		}

		private void OnDetectComplete(object p_sender, DetectCompleteEventArgs p_args)
		{
			this.BootstrapperApplication.Log("MainForm.OnDetectPackageComplete Status=" + p_args.Status);
			this.BootstrapperApplication.Log("EnabledDetectionReaction=" + EnabledDetectionReaction);

			// Always queued onto the UI thread, so OnDetectCompleteInvoked runs after this handler
			// has returned; what it throws goes to the error screen, as in btnAction_Click.
			Action action = delegate
			{
				try { OnDetectCompleteInvoked(); }
				catch (Exception ex) { this.BootstrapperApplication.LogError(ex.ToString()); ShowErrorPanel(ex.Message); this.HideCancelButton(); }
			};
			this.BeginInvoke(action);
		}



		public bool EnabledDetectionReaction
		{
			get { return m_enabledDetectionReaction; }
			set { m_enabledDetectionReaction = value; }
		}
		public bool ResultsCheckBoxChecked
		{
			get
			{
				return this.checkRunProgram.Checked;
			}
		}


		/// <summary>
		/// Installed false with related info null gives NotFinded; Installed false with related
		/// info set gives InstalledRelated; Installed true with related info null gives Installed.
		/// Each scenario receives this form and the bootstrapper.
		/// </summary>
		private void OnDetectCompleteInvoked()
		{
			if (!this.EnabledDetectionReaction)
				return;

			// Installed together with RelatedBundleInformation matches no scenario and throws
			// below; the error screen shows it, and the action button closes the form.
			if ((!this.BootstrapperApplication.Installed) && (this.BootstrapperApplication.RelatedBundleInformation == null))
			{
				this.BootstrapperApplication.Log("scenario = NotFinded");
				m_scenario = new NotFinded(this, m_bootstrapperApplication);
			}

			else if (!this.BootstrapperApplication.Installed && (this.BootstrapperApplication.RelatedBundleInformation != null))
			{
				this.BootstrapperApplication.Log("scenario = InstalledRelated");
				m_scenario = new InstalledRelated(this, m_bootstrapperApplication);
			}
			else if (this.BootstrapperApplication.Installed && (this.BootstrapperApplication.RelatedBundleInformation == null))
			{
				this.BootstrapperApplication.Log("scenario = Installed");
				m_scenario = new Installed(this, m_bootstrapperApplication);
			}
			else
				throw new NotSupportedException("this installation scenario not supported");

		}

		/// <summary>
		/// Every Show method here calls this first, so all content panels share one area and only
		/// the panel shown afterwards is visible. The explanation picture is hidden too, and only
		/// some screens show it again.
		/// </summary>
		internal void HidePanels()
		{
			this.panelProgress.Hide();
			this.panelActionChoice.Hide();
			this.panelActionsResult.Hide();
			this.panelLicenseAgreement.Hide();
			this.panelUninstall.Hide();
			this.panelUpgrade.Hide();
			this.panelError.Hide();
			this.panelUnistallUserFeedBack.Hide();
			
			this.pictureBoxExplanation.Hide();
		}
		internal void ShowProgressPanel()
		{
			this.HidePanels();
			this.pictureBoxExplanation.Show();
			this.panelProgress.Show();
		}

		internal void ShowResultsPanel()
		{
			this.HidePanels();
			this.pictureBoxExplanation.Show();
			this.panelActionsResult.Show();
			
		}

		/// <summary>
		/// The resource name must match the embedded license file's full manifest name. If no
		/// stream is found, the null is logged and the license box stays empty.
		/// </summary>
		internal void ShowLicenseAgreementScreen()
		{
			this.BootstrapperApplication.Log("ShowingLicenseAgreementScreen");
			this.HidePanels();
			this.panelLicenseAgreement.Show();
			Assembly assembly = base.GetType().Assembly;
			Stream manifestResourceStream = assembly.GetManifestResourceStream("SetupBootstraper.Resources.license.rtf");
			bool isNull = manifestResourceStream == null;
			this.BootstrapperApplication.Log("manifestResourceStream isNull =" + isNull); 
			if (!isNull)
				using (manifestResourceStream)
					this.licenseText.LoadFile(manifestResourceStream, RichTextBoxStreamType.RichText);
		}

		/// <summary>
		/// Order is Plan, wait, stop if ErrorInfo was set, then Apply and wait again. Text updates
		/// are posted with BeginInvoke, so the calling thread does not wait on the form's thread.
		/// </summary>
		internal void PlanAndApply()
		{
			this.BeginInvoke(new Action(delegate { this.actionComment.Text += "planing " + this.m_bootstrapperApplication.PlannedAction.ToString() + "\r\n"; }));
			BootstrapperApplication.Plan();
			BootstrapperApplication.WaitCompleted();
			if (BootstrapperApplication.ErrorInfo != null) return;

			this.BeginInvoke(new Action(delegate { this.actionComment.Text += "Applying " + "\r\n"; }));
			// The form's handle, read on the form's thread, is passed to Apply as the parent window.
			BootstrapperApplication.Apply((IntPtr)this.Invoke(new Func<IntPtr>(delegate { return base.Handle; })));
			this.BootstrapperApplication.WaitCompleted();
		}

		/// <summary>
		/// Switching radio buttons raises this event for the one being unchecked as well, which is
		/// ignored, so each switch is handled once. A checked button other than the two known ones
		/// throws.
		/// </summary>
		private void radio_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton radioButton = (RadioButton)sender;
			if (!radioButton.Checked)
			{
				return;
			}
			
			this.SetActionButtonText(UserMessages.Default_ActionButtonText);

			if (radioButton == this.radioUninstall)
			{
				this.m_plannedAction = LaunchAction.Uninstall;
			}
			else if (radioButton == this.radioRepare)
			{
				this.m_plannedAction = LaunchAction.Repair;
			}
			else
			{
				
				throw new NotImplementedException();
			}
			this.btnAction.Enabled = true;
		}

		/// <summary>
		/// The button is also the form's CancelButton, so pressing Esc takes this path too.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.m_bootstrapperApplication.FinalResult = Result.Cancel;
			base.Close();
		}

		/// <summary>
		/// An exception from NextStep is logged and shown on the error panel, and only the action
		/// button is left. m_scenario is kept, so the next click calls NextStep again.
		/// </summary>
		private void btnAction_Click(object sender, EventArgs e)
		{

			if (this.m_scenario != null)
			{
				try
				{
					this.m_scenario.NextStep();
				}
				catch (Exception ex)
				{
					
					this.BootstrapperApplication.LogError(ex.ToString());
					ShowErrorPanel(ex.Message);
										
					this.HideCancelButton();
					return;
										
				}
			}
			else
			{
				this.ButtonActionUIClickHandler(this, e);
			}
		}
		public void DisableCancelButton()
		{
			this.btnCancel.Enabled = false;
		}

		protected void OnProgress(object p_sender, ProgressEventArgs p_progressEventArgs)
		{
			
			// ProgressBar defaults to a 0–100 range. A value outside the bar's range throws
			// ArgumentOutOfRangeException. Progress comes on the engine's thread, so the bar is set on
			// the form's thread.
			this.BeginInvoke(new Action(delegate { this.progressBar.Value = p_progressEventArgs.OverallPercentage; }));
		}

		/// <summary>
		/// Checking radioUninstall raises CheckedChanged only if it was unchecked; that sets
		/// Uninstall and re-enables the button. If it was already checked, the button stays
		/// disabled.
		/// </summary>
		internal void ShowChoiceScreen()
		{
			this.HidePanels();
			this.panelActionChoice.Show();
			this.btnAction.Enabled = false;
			this.radioUninstall.Checked = true;
			this.pictureBoxExplanation.Visible = true;
		}

		internal void ShowUpgradePanel()
		{
			this.HidePanels();
			this.pictureBoxExplanation.Show();
			this.panelUpgrade.Show();
		}

		public void ShowErrorPanel()
		{
			this.HidePanels();
			this.panelError.Show();
		}

		/// <summary>
		/// Returns OK or Cancel, with the window caption as the box title.
		/// </summary>
		public DialogResult ShowMessageBox(string p_messageText)
		{

			return MessageBox.Show(this, p_messageText, this.Text, MessageBoxButtons.OKCancel);
			
		}

		/// <summary>
		/// The action button takes the cancel button's place, so it stays at the right edge.
		/// </summary>
		public void HideCancelButton()
		{
			this.btnCancel.Visible = false;
			this.btnAction.Left = btnCancel.Left;
			this.btnAction.Top = btnCancel.Top;
		}

		public void EnableCancelButton()
		{
			this.btnCancel.Enabled = true;
		}

		public void SetErrorText(string p_errorMessage)
		{
			this.textStopText.Text = p_errorMessage;
		}

		/// <summary>
		/// Sets the message after the panel is shown; ShowErrorPanel itself leaves textStopText
		/// unchanged.
		/// </summary>
		public void ShowErrorPanel(string p_attentionText)
		{
			this.ShowErrorPanel();
			this.textStopText.Text = p_attentionText;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// All content panels are docked to fill the one container, so they overlap and visibility
		/// alone decides which one shows. Heights add up to the client height: 60 for the header, 2
		/// for the top line, 243 for the content area and 54 for the buttons, which is 359. Enter
		/// triggers btnAction as the AcceptButton.
		/// </summary>
		private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(MainForm));
            this.licenseText = new RichTextBox();
            this.panelHeading = new Panel();
            this.screenComment = new TextBox();
            this.screenCaption = new Label();
            this.productPicture = new PictureBox();
            this.btnCancel = new Button();
            this.btnAction = new Button();
            this.attentionNote = new Label();
            this.actionComment = new TextBox();
            this.panelActions = new Panel();
            this.lblbottomLine = new Label();
            this.labelVersion = new Label();
            this.panelLicenseAgreement = new Panel();
            this.panelUninstall = new Panel();
            this.panelActionsResult = new Panel();
            this.checkRunProgram = new CheckBox();
            this.panelActionChoice = new Panel();
            this.radioRepare = new RadioButton();
            this.radioUninstall = new RadioButton();
            this.panelProgress = new Panel();
            this.progressBar = new ProgressBar();
            this.panelUpgrade = new Panel();
            this.textStopText = new TextBox();
            this.panelError = new Panel();
            this.labelWarning = new Label();
            this.pictureStop = new PictureBox();
            this.lblTopLine = new Label();
            this.panel = new Panel();
            this.pictureBoxExplanation = new PictureBox();
            this.panelUnistallUserFeedBack = new Panel();
            this.panelHeading.SuspendLayout();
            ((ISupportInitialize)this.productPicture).BeginInit();
            this.panelActions.SuspendLayout();
            this.panelLicenseAgreement.SuspendLayout();
            this.panelActionsResult.SuspendLayout();
            this.panelActionChoice.SuspendLayout();
            this.panelProgress.SuspendLayout();
            this.panelError.SuspendLayout();
            ((ISupportInitialize)this.pictureStop).BeginInit();
            this.panel.SuspendLayout();
            ((ISupportInitialize)this.pictureBoxExplanation).BeginInit();
            base.SuspendLayout();
            this.licenseText.Location = new Point(12, 27);
            this.licenseText.Name = "licenseText";
            this.licenseText.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            this.licenseText.Size = new Size(471, 165);
            this.licenseText.TabIndex = 9;
            this.licenseText.Text = "";
            this.panelHeading.BackColor = Color.White;
            this.panelHeading.Controls.Add(this.screenComment);
            this.panelHeading.Controls.Add(this.screenCaption);
            this.panelHeading.Controls.Add(this.productPicture);
            this.panelHeading.Dock = DockStyle.Top;
            this.panelHeading.Location = new Point(0, 0);
            this.panelHeading.Name = "panelHeading";
            this.panelHeading.Size = new Size(495, 60);
            this.panelHeading.TabIndex = 10;
            this.screenComment.BackColor = Color.White;
            this.screenComment.BorderStyle = BorderStyle.None;
            this.screenComment.Enabled = false;
            this.screenComment.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
            this.screenComment.ForeColor = Color.Black;
            this.screenComment.Location = new Point(89, 26);
            this.screenComment.Multiline = true;
            this.screenComment.Name = "screenComment";
            this.screenComment.Size = new Size(354, 31);
            this.screenComment.TabIndex = 2;
            this.screenComment.Text = @"not set";
            this.screenCaption.AutoSize = true;
            this.screenCaption.Font = new Font("Tahoma", 9f, FontStyle.Bold, GraphicsUnit.Point, 204);
            this.screenCaption.Location = new Point(0x47, 9);
            this.screenCaption.Name = "screenCaption";
            this.screenCaption.Size = new Size(52, 14);
            this.screenCaption.TabIndex = 1;
            this.screenCaption.Text = @"not set";
            this.productPicture.Dock = DockStyle.Left;
            this.productPicture.Image = Properties.Resources.logo;
            this.productPicture.Location = new Point(0, 0);
            this.productPicture.Name = "productPicture";
            this.productPicture.Size = new Size(0x5f, 60);
            this.productPicture.TabIndex = 0;
            this.productPicture.TabStop = false;
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(0x198, 0x13);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x4b, 0x17);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = UserMessages.CancelButtonText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += this.btnCancel_Click;
            this.btnAction.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAction.Location = new Point(0x147, 0x13);
            this.btnAction.Name = "btnAction";
            this.btnAction.Size = new Size(0x4b, 0x17);
            this.btnAction.TabIndex = 12;
            this.btnAction.Text = UserMessages.ActionButtonDefaultText;
            this.btnAction.UseVisualStyleBackColor = true;
            this.btnAction.Click += this.btnAction_Click;
            this.attentionNote.Location = new Point(12, 5);
            this.attentionNote.Name = "attentionNote";
            this.attentionNote.Size = new Size(0x1d7, 19);
            this.attentionNote.TabIndex = 13;
            this.attentionNote.Text = @"not set";
            this.actionComment.BackColor = SystemColors.Control;
            this.actionComment.BorderStyle = BorderStyle.None;
            this.actionComment.Location = new Point(12, 198);
            this.actionComment.Multiline = true;
            this.actionComment.Name = "actionComment";
            this.actionComment.Size = new Size(0x1d7, 0x1f);
            this.actionComment.TabIndex = 14;
            this.actionComment.Text = @"If you accept the terms of the agreement, click I Agree to continue. You must accept the agreement to install GMail Backup.";
            this.panelActions.Controls.Add(this.lblbottomLine);
            this.panelActions.Controls.Add(this.labelVersion);
            this.panelActions.Controls.Add(this.btnCancel);
            this.panelActions.Controls.Add(this.btnAction);
            this.panelActions.Dock = DockStyle.Bottom;
            this.panelActions.Location = new Point(0, 0x131);
            this.panelActions.Name = "panelActions";
            this.panelActions.Size = new Size(0x1ef, 0x36);
            this.panelActions.TabIndex = 16;
            this.lblbottomLine.BorderStyle = BorderStyle.Fixed3D;
            this.lblbottomLine.Dock = DockStyle.Top;
            this.lblbottomLine.Location = new Point(0, 0);
            this.lblbottomLine.Name = "lblbottomLine";
            this.lblbottomLine.Size = new Size(0x1ef, 2);
            this.lblbottomLine.TabIndex = 25;
            this.labelVersion.AutoSize = true;
            this.labelVersion.Enabled = false;
            this.labelVersion.Location = new Point(12, 0x16);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new Size(0x80, 13);
            this.labelVersion.TabIndex = 0x10;
            this.labelVersion.Text = @"GMail Backup v1.0.0.125";
            this.labelVersion.Visible = false;
            this.panelLicenseAgreement.Controls.Add(this.licenseText);
            this.panelLicenseAgreement.Controls.Add(this.actionComment);
            this.panelLicenseAgreement.Controls.Add(this.attentionNote);
            this.panelLicenseAgreement.Dock = DockStyle.Fill;
            this.panelLicenseAgreement.Location = new Point(0, 0);
            this.panelLicenseAgreement.Name = "panelLicenseAgreement";
            this.panelLicenseAgreement.Size = new Size(0x1ef, 0xf3);
            this.panelLicenseAgreement.TabIndex = 0x11;
            this.panelUninstall.Dock = DockStyle.Fill;
            this.panelUninstall.Location = this.panelLicenseAgreement.Location;
            this.panelUninstall.Name = "panelUninstall";
            this.panelUninstall.Size = this.panelLicenseAgreement.Size;
            this.panelUninstall.TabIndex = 0x12;
            this.panelActionsResult.Controls.Add(this.checkRunProgram);
            this.panelActionsResult.Dock = DockStyle.Fill;
            this.panelActionsResult.Location = this.panelLicenseAgreement.Location;
            this.panelActionsResult.Name = "panelActionsResult";
            this.panelActionsResult.Size = this.panelLicenseAgreement.Size;
            this.panelActionsResult.TabIndex = 0x13;
            this.checkRunProgram.AutoSize = true;
            this.checkRunProgram.Checked = true;
            this.checkRunProgram.CheckState = CheckState.Checked;
            this.checkRunProgram.Location = new Point(12, 0xdb);
            this.checkRunProgram.Name = "checkRunProgram";
            this.checkRunProgram.Size = new Size(0xbd, 0x11);
            this.checkRunProgram.TabIndex = 0;
            this.checkRunProgram.Text = @"Launch the PrivaLix GMail Backup";
            this.checkRunProgram.UseVisualStyleBackColor = true;
            this.panelActionChoice.Controls.Add(this.radioRepare);
            this.panelActionChoice.Controls.Add(this.radioUninstall);
            this.panelActionChoice.Dock = DockStyle.Fill;
            this.panelActionChoice.Location = this.panelLicenseAgreement.Location;
            this.panelActionChoice.Name = "panelActionChoice";
            this.panelActionChoice.Size = this.panelLicenseAgreement.Size;
            this.panelActionChoice.TabIndex = 20;
            this.radioRepare.AutoSize = true;
            this.radioRepare.Location = new Point(0x76, 0x7a);
            this.radioRepare.Name = "radioRepare";
            this.radioRepare.Size = new Size(60, 0x11);
            this.radioRepare.TabIndex = 1;
            this.radioRepare.TabStop = true;
            this.radioRepare.Text = @"Repare";
            this.radioRepare.UseVisualStyleBackColor = true;
            this.radioRepare.Visible = false;
            this.radioRepare.CheckedChanged += this.radio_CheckedChanged;
            this.radioUninstall.AutoSize = true;
            this.radioUninstall.Location = new Point(0x75, 0x4b);
            this.radioUninstall.Name = "radioUninstall";
            this.radioUninstall.Size = new Size(0x41, 0x11);
            this.radioUninstall.TabIndex = 0;
            this.radioUninstall.TabStop = true;
            this.radioUninstall.Text = @"Uninstall";
            this.radioUninstall.UseVisualStyleBackColor = true;
            this.radioUninstall.Visible = false;
            this.radioUninstall.CheckedChanged += this.radio_CheckedChanged;
            this.panelProgress.Controls.Add(this.progressBar);
            this.panelProgress.Dock = DockStyle.Fill;
            this.panelProgress.Location = this.panelLicenseAgreement.Location;
            this.panelProgress.Name = "panelProgress";
            this.panelProgress.Size = this.panelLicenseAgreement.Size;
            this.panelProgress.TabIndex = 0x15;
            this.panelProgress.Visible = false;
            this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.Location = new Point(12, 0xdb);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(0x1d7, 10);
            this.progressBar.TabIndex = 0;
            this.panelUpgrade.Dock = DockStyle.Fill;
            this.panelUpgrade.Location = this.panelLicenseAgreement.Location;
            this.panelUpgrade.Name = "panelUpgrade";
            this.panelUpgrade.Size = this.panelLicenseAgreement.Size;
            this.panelUpgrade.TabIndex = 0x16;
            this.textStopText.BorderStyle = BorderStyle.None;
            this.textStopText.Location = new Point(0x36, 0x6a);
            this.textStopText.Multiline = true;
            this.textStopText.Name = "textStopText";
            this.textStopText.ReadOnly = true;
            this.textStopText.Size = new Size(0x19b, 30);
            this.textStopText.TabIndex = 1;
            this.textStopText.Text = @"Another instace of the application PrivaLix GMail Backup is running. Please close it and press Next to continue.";
            this.panelError.Controls.Add(this.labelWarning);
            this.panelError.Controls.Add(this.pictureStop);
            this.panelError.Controls.Add(this.textStopText);
            this.panelError.Dock = DockStyle.Fill;
            this.panelError.Location = this.panelLicenseAgreement.Location;
            this.panelError.Name = "panelError";
            this.panelError.Size = this.panelLicenseAgreement.Size;
            this.panelError.TabIndex = 0x17;
            this.labelWarning.AutoSize = true;
            this.labelWarning.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 204);
            this.labelWarning.Location = new Point(0x5c, 70);
            this.labelWarning.Name = "labelWarning";
            this.labelWarning.Size = new Size(0xce, 13);
            this.labelWarning.TabIndex = 2;
            this.labelWarning.Text = @"Can't proceed. Read details below:";
            this.pictureStop.BackColor = Color.Transparent;
            this.pictureStop.Image = (Image)componentResourceManager.GetObject("pictureStop.Image");
            this.pictureStop.Location = new Point(0x36, 0x3c);
            this.pictureStop.Name = "pictureStop";
            this.pictureStop.Size = new Size(0x20, 0x20);
            this.pictureStop.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureStop.TabIndex = 0;
            this.pictureStop.TabStop = false;
            this.lblTopLine.BorderStyle = BorderStyle.Fixed3D;
            this.lblTopLine.Dock = DockStyle.Top;
            this.lblTopLine.Location = new Point(0, 60);
            this.lblTopLine.Name = "lblTopLine";
            this.lblTopLine.Size = new Size(0x1ef, 2);
            this.lblTopLine.TabIndex = 0x18;
            this.panel.Controls.Add(this.pictureBoxExplanation);
            this.panel.Controls.Add(this.panelUnistallUserFeedBack);
            this.panel.Controls.Add(this.panelActionsResult);
            this.panel.Controls.Add(this.panelError);
            this.panel.Controls.Add(this.panelProgress);
            this.panel.Controls.Add(this.panelLicenseAgreement);
            this.panel.Controls.Add(this.panelUpgrade);
            this.panel.Controls.Add(this.panelActionChoice);
            this.panel.Controls.Add(this.panelUninstall);
            this.panel.Dock = DockStyle.Fill;
            this.panel.Location = new Point(0, 0x3e);
            this.panel.Name = "panel";
            this.panel.Size = new Size(0x1ef, 0xf3);
            this.panel.TabIndex = 0x19;
            this.pictureBoxExplanation.Dock = DockStyle.Top;
            this.pictureBoxExplanation.Image = Properties.Resources.instal;
            this.pictureBoxExplanation.Location = new Point(0, 0);
            this.pictureBoxExplanation.Name = "pictureBoxExplanation";
            this.pictureBoxExplanation.Size = new Size(0x1ef, 0xd5);
            this.pictureBoxExplanation.TabIndex = 1;
            this.pictureBoxExplanation.TabStop = false;
            this.panelUnistallUserFeedBack.Dock = DockStyle.Fill;
            this.panelUnistallUserFeedBack.Location = this.panelLicenseAgreement.Location;
            this.panelUnistallUserFeedBack.Name = "panelUnistallUserFeedBack";
            this.panelUnistallUserFeedBack.Size = this.panelLicenseAgreement.Size;
            this.panelUnistallUserFeedBack.TabIndex = 0x18;
            this.panelUnistallUserFeedBack.Visible = false;
            this.AcceptButton = this.btnAction;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(0x1ef, 0x167);
            this.Controls.Add(this.panel);
            this.Controls.Add(this.lblTopLine);
            this.Controls.Add(this.panelActions);
            this.Controls.Add(this.panelHeading);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = @"MainForm";
            base.Load += this.MainForm_Load;
            this.panelHeading.ResumeLayout(false);
            this.panelHeading.PerformLayout();
            ((ISupportInitialize)this.productPicture).EndInit();
            this.panelActions.ResumeLayout(false);
            this.panelActions.PerformLayout();
            this.panelLicenseAgreement.ResumeLayout(false);
            this.panelLicenseAgreement.PerformLayout();
            this.panelActionsResult.ResumeLayout(false);
            this.panelActionsResult.PerformLayout();
            this.panelActionChoice.ResumeLayout(false);
            this.panelActionChoice.PerformLayout();
            this.panelProgress.ResumeLayout(false);
            this.panelError.ResumeLayout(false);
            this.panelError.PerformLayout();
            ((ISupportInitialize)this.pictureStop).EndInit();
            this.panel.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBoxExplanation).EndInit();
            base.ResumeLayout(false);
        }

		private System.ComponentModel.IContainer components;

		private RichTextBox licenseText;

		private Panel panelHeading;

		private TextBox screenComment;

		private Label screenCaption;

		private PictureBox productPicture;

		private Button btnCancel;

		private Button btnAction;

		private Label attentionNote;

		private TextBox actionComment;

		private Panel panelActions;

		private Label labelVersion;

		/// <summary>
		/// Defaults to false until MainForm_Load sets it.
		/// </summary>
		private bool m_enabledDetectionReaction;

		private Panel panelLicenseAgreement;

		private Panel panelUninstall;

		private Panel panelActionsResult;

		private CheckBox checkRunProgram;

		private Panel panelActionChoice;

		private RadioButton radioRepare;

		private RadioButton radioUninstall;

		private Panel panelProgress;

		private ProgressBar progressBar;

		private Panel panelUpgrade;

		private Panel panelError;

		private Label lblTopLine;

		private Panel panel;

		private Label lblbottomLine;

		private PictureBox pictureStop;

		private TextBox textStopText;

		private Panel panelUnistallUserFeedBack;

		private Label labelWarning;

		private PictureBox pictureBoxExplanation;

	}
}
