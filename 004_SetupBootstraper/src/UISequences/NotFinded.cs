/*
 * Runs the fresh-install wizard. The constructor shows the licence screen with its attention note
 * and button text, and the click that accepts it starts step 1, which plans Install; the result
 * screen then offers to launch the program.
 */
#region Using directives

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SetupBootstraper.Resources;

#endregion

namespace SetupBootstraper.UISequences
{
	/// <summary>
	/// Fresh install: nothing of the product was detected. Licence agreement, progress, result
	/// with the launch option.
	/// </summary>
	internal class NotFinded : Scenario
	{
		public NotFinded(MainForm p_form, CustomBootstrapperApplication p_bootstrapperApplication)
			: base(p_form, p_bootstrapperApplication)
		{
			p_form.SetSreenCaption(UserMessages.LicenseScreen_Caption, UserMessages.LicenseScreen_Comment);
			p_form.ShowLicenseAgreementScreen();
			p_form.SetAttentionNote(UserMessages.LicenseScreen_AttentionNote, true);
			p_form.SetActionButtonText(UserMessages.LicenseScreen_ActionButtonText);
		}

		/// <summary>
		/// Install is planned whatever the form holds, because this scenario covers nothing
		/// detected.
		/// </summary>
		protected override LaunchAction Action { get { return LaunchAction.Install; } }

		protected override string ProgressCaption { get { return UserMessages.Install_ProgressCaption; } }

		protected override string ResultCaption { get { return UserMessages.Install_ResultCaption; } }

		protected override bool LaunchOption { get { return true; } }
	}
}
