#region Using directives

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SetupBootstraper.Resources;

using System;
using System.Threading;
using System.Windows.Forms;

#endregion

[assembly: BootstrapperApplication(typeof(SetupBootstraper.CustomBootstrapperApplication))]

namespace SetupBootstraper
{
	/// <summary>
	/// The bootstrapper application that Burn loads. It keeps what the engine's detect, plan, apply
	/// and error callbacks report, and Run shows MainForm until the wizard is closed.
	/// </summary>
	public class CustomBootstrapperApplication : BootstrapperApplication
	{
		// The engine's exit code when the user leaves the wizard before it has finished.
		private const int ERROR_INSTALL_USEREXIT = 1602;

		// Set by PlanComplete and ApplyComplete; Plan and Apply reset it.
		private readonly ManualResetEvent m_completed = new ManualResetEvent(false);

		internal bool Installed { get; private set; }

		internal DetectRelatedBundleEventArgs RelatedBundleInformation { get; private set; }

		internal ErrorEventArgs ErrorInfo { get; private set; }

		internal LaunchAction PlannedAction { get; set; }

		internal Result FinalResult { get; set; }

		internal Version Version
		{
			get { return this.Engine.VersionVariables["WixBundleVersion"]; }
		}

		internal void Log(string p_message)
		{
			this.Engine.Log(LogLevel.Standard, p_message);
		}

		internal void LogError(string p_message)
		{
			this.Engine.Log(LogLevel.Error, p_message);
		}

		internal void Plan()
		{
			this.m_completed.Reset();
			this.Engine.Plan(this.PlannedAction);
		}

		internal void Apply(IntPtr p_hwndParent)
		{
			this.m_completed.Reset();
			this.Engine.Apply(p_hwndParent);
		}

		/// <summary>
		/// Blocks until the engine completes the Plan or Apply last started.
		/// </summary>
		internal void WaitCompleted()
		{
			this.m_completed.WaitOne();
		}

		protected override void Run()
		{
			this.Log("Run: showing MainForm");
			MainForm form = new MainForm(this);
			// The handle is made before Load starts detection, whose callbacks come on the engine's
			// thread: Mono tells InvokeRequired only once the first handle creation has returned.
			IntPtr handle = form.Handle;
			Application.Run(form);

			int exitCode = (this.ErrorInfo != null) ? this.ErrorInfo.ErrorCode
				: (this.FinalResult == Result.Ok) ? 0 : ERROR_INSTALL_USEREXIT;
			this.Log("Run: quitting with " + exitCode);
			this.Engine.Quit(exitCode);
		}

		protected override void OnDetectBegin(DetectBeginEventArgs p_args)
		{
			this.Installed = p_args.Installed;
			base.OnDetectBegin(p_args);
		}

		protected override void OnDetectRelatedBundle(DetectRelatedBundleEventArgs p_args)
		{
			this.Log("Related bundle " + p_args.ProductCode + " " + p_args.Version + " " + p_args.Operation);
			this.RelatedBundleInformation = p_args;
			base.OnDetectRelatedBundle(p_args);
		}

		/// <summary>
		/// A failed detection is reported as an error; DetectComplete is raised only for a
		/// successful one, so no scenario is chosen from a failed detection.
		/// </summary>
		protected override void OnDetectComplete(DetectCompleteEventArgs p_args)
		{
			if (p_args.Status < 0)
				this.OnError(EngineError(p_args.Status));
			else
				base.OnDetectComplete(p_args);
		}

		protected override void OnPlanComplete(PlanCompleteEventArgs p_args)
		{
			if (p_args.Status < 0 && this.ErrorInfo == null)
				this.OnError(EngineError(p_args.Status));
			base.OnPlanComplete(p_args);
			this.m_completed.Set();
		}

		protected override void OnApplyComplete(ApplyCompleteEventArgs p_args)
		{
			if (p_args.Status < 0 && this.ErrorInfo == null)
				this.OnError(EngineError(p_args.Status));
			base.OnApplyComplete(p_args);
			this.m_completed.Set();
		}

		protected override void OnError(ErrorEventArgs p_args)
		{
			this.ErrorInfo = p_args;
			this.LogError("Error " + p_args.ErrorCode + ": " + p_args.ErrorMessage);
			base.OnError(p_args);
		}

		private static ErrorEventArgs EngineError(int p_status)
		{
			return new ErrorEventArgs(ErrorType.Apply, null, p_status, String.Format(UserMessages.EngineErrorMessage, p_status), 0, new string[0], 0);
		}
	}
}
