/*
 * Runs the wizard for a bundle that is already installed. The constructor shows the choice screen,
 * and the action, the captions and the launch option all follow from whether the engine's command
 * was Repair. Without repair, step 1 plans the form's PlannedAction, so whatever the choice screen
 * put there is what gets applied.
 */
#region Using directives

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SetupBootstraper.Resources;

#endregion

namespace SetupBootstraper.UISequences
{
	/// <summary>
	/// This bundle is installed: the choice screen, then uninstall, or repair when the engine was
	/// started with the repair command.
	/// </summary>
	internal class Installed : Scenario
	{
		public Installed(MainForm p_form, CustomBootstrapperApplication p_bootstrapperApplication)
			: base(p_form, p_bootstrapperApplication)
		{
			p_form.SetSreenCaption(UserMessages.ChoiceScreen_Caption,
				this.Repair ? UserMessages.ChoiceScreen_RepairComment : UserMessages.ChoiceScreen_UninstallComment);
			p_form.ShowChoiceScreen();
		}

		private bool Repair
		{
			get { return this.m_bootstrapperApplication.Command.Action == LaunchAction.Repair; }
		}

		protected override LaunchAction Action
		{
			get { return this.Repair ? LaunchAction.Repair : this.m_form.PlannedAction; }
		}

		protected override string ProgressCaption
		{
			get { return this.Repair ? UserMessages.Repair_ProgressCaption : UserMessages.Uninstall_ProgressCaption; }
		}

		protected override string ResultCaption
		{
			get { return this.Repair ? UserMessages.Repair_ResultCaption : UserMessages.Uninstall_ResultCaption; }
		}

		/// <summary>
		/// Only a repair offers to launch the program afterwards; after an uninstall the result
		/// screen hides the launch box.
		/// </summary>
		protected override bool LaunchOption { get { return this.Repair; } }
	}
}
