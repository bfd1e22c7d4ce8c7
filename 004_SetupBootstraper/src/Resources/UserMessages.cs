/*
 * Gives the wizard's texts by name from this assembly's SetupBootstraper.Resources.UserMessages
 * resources, through one ResourceManager built on first use and reused after. Each property looks
 * its string up anew on every get, in the current UI culture, so the scenarios and the
 * bootstrapper application show the localized text. A name the resources lack gives null rather
 * than an exception. Some of the texts are format strings that their callers fill in.
 */
namespace SetupBootstraper.Resources
{
    /// <summary>
    ///   A strongly-typed resource class for the texts of the wizard's window and scenarios.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class UserMessages
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on the first read of any text and then shared by every
                // property below.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("SetupBootstraper.Resources.UserMessages", typeof(UserMessages).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string MainWindowCaption { get { return ResourceManager.GetString("MainWindowCaption"); } }
        internal static string ActionButtonDefaultText { get { return ResourceManager.GetString("ActionButtonDefaultText"); } }
        internal static string Default_ActionButtonText { get { return ResourceManager.GetString("Default_ActionButtonText"); } }
        internal static string CancelButtonText { get { return ResourceManager.GetString("CancelButtonText"); } }
        /// <summary>
        /// Labels the button that closes the wizard, both on the result screen and on the error
        /// screen that Scenario shows after a failed apply.
        /// </summary>
        internal static string ResultScreen_ActionButtonText { get { return ResourceManager.GetString("ResultScreen_ActionButtonText"); } }
        internal static string ResultScreen_Comment { get { return ResourceManager.GetString("ResultScreen_Comment"); } }
        /// <summary>
        /// Shown beside the launch box only when the scenario's LaunchOption is true: for a fresh
        /// install, an upgrade or a repair.
        /// </summary>
        internal static string ResultScreen_LaunchCheckBoxText { get { return ResourceManager.GetString("ResultScreen_LaunchCheckBoxText"); } }
        internal static string LicenseScreen_Caption { get { return ResourceManager.GetString("LicenseScreen_Caption"); } }
        internal static string LicenseScreen_Comment { get { return ResourceManager.GetString("LicenseScreen_Comment"); } }
        internal static string LicenseScreen_AttentionNote { get { return ResourceManager.GetString("LicenseScreen_AttentionNote"); } }
        internal static string LicenseScreen_ActionButtonText { get { return ResourceManager.GetString("LicenseScreen_ActionButtonText"); } }
        internal static string UpgradeScreen_Caption { get { return ResourceManager.GetString("UpgradeScreen_Caption"); } }
        /// <summary>
        /// A format string: InstalledRelated fills it with two arguments, the installed related
        /// bundle's version first and this bundle's version second.
        /// </summary>
        internal static string UpgradeScreen_Comment { get { return ResourceManager.GetString("UpgradeScreen_Comment"); } }
        internal static string UpgradeScreen_ActionButtonText { get { return ResourceManager.GetString("UpgradeScreen_ActionButtonText"); } }
        internal static string ChoiceScreen_Caption { get { return ResourceManager.GetString("ChoiceScreen_Caption"); } }
        /// <summary>
        /// Installed picks the repair comment when the engine was started with the Repair action,
        /// and the uninstall comment otherwise.
        /// </summary>
        internal static string ChoiceScreen_UninstallComment { get { return ResourceManager.GetString("ChoiceScreen_UninstallComment"); } }
        internal static string ChoiceScreen_RepairComment { get { return ResourceManager.GetString("ChoiceScreen_RepairComment"); } }
        internal static string ProgressScreen_Comment { get { return ResourceManager.GetString("ProgressScreen_Comment"); } }
        /// <summary>
        /// Each scenario takes one progress and result caption pair: install for a fresh install,
        /// upgrade when a related bundle was found, and uninstall or repair when this bundle is
        /// installed.
        /// </summary>
        internal static string Install_ProgressCaption { get { return ResourceManager.GetString("Install_ProgressCaption"); } }
        internal static string Install_ResultCaption { get { return ResourceManager.GetString("Install_ResultCaption"); } }
        internal static string Upgrade_ProgressCaption { get { return ResourceManager.GetString("Upgrade_ProgressCaption"); } }
        internal static string Upgrade_ResultCaption { get { return ResourceManager.GetString("Upgrade_ResultCaption"); } }
        internal static string Uninstall_ProgressCaption { get { return ResourceManager.GetString("Uninstall_ProgressCaption"); } }
        internal static string Uninstall_ResultCaption { get { return ResourceManager.GetString("Uninstall_ResultCaption"); } }
        internal static string Repair_ProgressCaption { get { return ResourceManager.GetString("Repair_ProgressCaption"); } }
        internal static string Repair_ResultCaption { get { return ResourceManager.GetString("Repair_ResultCaption"); } }
        internal static string ErrorScreen_Caption { get { return ResourceManager.GetString("ErrorScreen_Caption"); } }
        internal static string ErrorScreen_Comment { get { return ResourceManager.GetString("ErrorScreen_Comment"); } }
        /// <summary>
        /// A format string that CustomBootstrapperApplication fills with the engine status when
        /// detect, plan or apply completes with a negative status. The result becomes the error's
        /// message, which the error screen shows after a failed apply.
        /// </summary>
        internal static string EngineErrorMessage { get { return ResourceManager.GetString("EngineErrorMessage"); } }
    }
}
