/*
 * Runs the upgrade wizard when an older related bundle was detected. The constructor shows the
 * upgrade panel with both versions. Step 1 then plans a plain Install, and the result screen
 * offers to launch the program.
 */
#region Using directives

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SetupBootstraper.Resources;

using System;

#endregion

namespace SetupBootstraper.UISequences
{
	/// <summary>
	/// Upgrade: an older related bundle is installed. Installing this bundle replaces it.
	/// </summary>
	internal class InstalledRelated : Scenario
	{
		public InstalledRelated(MainForm p_form, CustomBootstrapperApplication p_bootstrapperApplication)
			: base(p_form, p_bootstrapperApplication)
		{
			// RelatedBundleInformation holds the last related bundle the engine reported; if none
			// was reported it is null and this line throws NullReferenceException.
			p_form.SetSreenCaption(UserMessages.UpgradeScreen_Caption, String.Format(UserMessages.UpgradeScreen_Comment,
				p_bootstrapperApplication.RelatedBundleInformation.Version, p_bootstrapperApplication.Version));
			p_form.ShowUpgradePanel();
			p_form.SetActionButtonText(UserMessages.UpgradeScreen_ActionButtonText);
		}

		protected override LaunchAction Action { get { return LaunchAction.Install; } }

		protected override string ProgressCaption { get { return UserMessages.Upgrade_ProgressCaption; } }

		protected override string ResultCaption { get { return UserMessages.Upgrade_ResultCaption; } }

		protected override bool LaunchOption { get { return true; } }
	}
}
