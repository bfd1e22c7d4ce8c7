#region Using directives

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SetupBootstraper.Resources;

using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace SetupBootstraper.UISequences
{
	/// <summary>
	/// The wizard's screens for one detected state. The constructor shows the first screen; then
	/// each click of the action button calls NextStep: step 1 plans and applies the scenario's
	/// action behind the progress screen, step 2 shows the result (or the error screen), step 3
	/// launches the program if asked and closes the wizard.
	/// </summary>
	internal abstract class Scenario
	{
		protected readonly MainForm m_form;

		protected readonly CustomBootstrapperApplication m_bootstrapperApplication;

		private int m_step;

		protected Scenario(MainForm p_form, CustomBootstrapperApplication p_bootstrapperApplication)
		{
			this.m_form = p_form;
			this.m_bootstrapperApplication = p_bootstrapperApplication;
		}

		/// <summary>The action planned at step 1.</summary>
		protected abstract LaunchAction Action { get; }

		protected abstract string ProgressCaption { get; }

		protected abstract string ResultCaption { get; }

		/// <summary>Whether the result screen offers to launch the program.</summary>
		protected abstract bool LaunchOption { get; }

		public void NextStep()
		{
			this.m_step++;
			if (this.m_step == 1)
				this.StartPlanAndApply();
			else if (this.m_step == 2)
				this.ShowResult();
			else
				this.Finish();
		}

		private void StartPlanAndApply()
		{
			this.m_bootstrapperApplication.PlannedAction = this.Action;
			this.m_form.SetSreenCaption(this.ProgressCaption, UserMessages.ProgressScreen_Comment);
			this.m_form.ShowProgressPanel();
			this.m_form.DisableActionButton();
			this.m_form.DisableCancelButton();

			// MainForm.PlanAndApply blocks until the engine completes, so it runs off the UI
			// thread and the progress screen keeps painting.
			Thread worker = new Thread(delegate()
			{
				this.m_form.PlanAndApply();
				this.m_form.BeginInvoke(new MethodInvoker(this.OnApplied));
			});
			worker.IsBackground = true;
			worker.Start();
		}

		private void OnApplied()
		{
			this.m_form.HideCancelButton();
			this.m_form.EnableActionButton();
			ErrorEventArgs error = this.m_bootstrapperApplication.ErrorInfo;
			if (error == null)
			{
				this.m_bootstrapperApplication.FinalResult = Result.Ok;
				this.NextStep();
				return;
			}

			// The next click finishes: with the box cleared nothing is launched.
			this.m_step = 2;
			this.m_bootstrapperApplication.FinalResult = Result.Error;
			this.m_form.HideResultCheckBox();
			this.m_form.SetSreenCaption(UserMessages.ErrorScreen_Caption, UserMessages.ErrorScreen_Comment);
			this.m_form.ShowErrorPanel(error.ErrorMessage);
			this.m_form.SetActionButtonText(UserMessages.ResultScreen_ActionButtonText);
		}

		private void ShowResult()
		{
			this.m_form.SetSreenCaption(this.ResultCaption, UserMessages.ResultScreen_Comment);
			this.m_form.ShowResultsPanel();
			if (this.LaunchOption)
				this.m_form.ShowResultsCheckBox(UserMessages.ResultScreen_LaunchCheckBoxText);
			else
				this.m_form.HideResultCheckBox();
			this.m_form.SetActionButtonText(UserMessages.ResultScreen_ActionButtonText);
		}

		private void Finish()
		{
			if (this.m_form.ResultsCheckBoxChecked)
			{
				string target = this.m_bootstrapperApplication.Engine.StringVariables["LaunchTarget"];
				this.m_bootstrapperApplication.Log("Launching " + target);
				Process.Start(target);
			}
			this.m_form.Close();
		}
	}
}
