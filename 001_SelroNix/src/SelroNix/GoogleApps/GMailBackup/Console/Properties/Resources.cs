/*
 * Looks up the console program's images and texts in its embedded resource table. The product name
 * is the one exception: it is taken from the configuration instead.
 */
namespace SelroNix.GoogleApps.GMailBackup.Console.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        /// <summary>
        /// Created on the first access to ResourceManager and reused by every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("SelroNix.GoogleApps.GMailBackup.Console.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// While this is null, lookups use the current UI culture. Once it is set, every later
        /// image and text lookup uses that culture.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        private static global::System.Drawing.Bitmap Image(string name)
        {
            // The cast gives null if no resource has that name, and throws InvalidCastException if
            // the resource isn't a Bitmap.
            return (global::System.Drawing.Bitmap)ResourceManager.GetObject(name, Culture);
        }

        private static string Text(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }

        internal static global::System.Drawing.Bitmap mail_without_attach { get { return Image("mail_without_attach"); } }
        internal static global::System.Drawing.Bitmap mail_with_attach { get { return Image("mail_with_attach"); } }
        internal static global::System.Drawing.Bitmap warning { get { return Image("warning"); } }
        internal static global::System.Drawing.Bitmap aboutLogo { get { return Image("aboutLogo"); } }
        /// <summary>
        /// This is not a resource lookup, so it stays the same whatever Culture is set to.
        /// </summary>
        internal static string ProductName { get { return SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations.Configuration.ApplicationName; } }
        internal static string WarningTextBackupInProgress { get { return Text("WarningTextBackupInProgress"); } }
        internal static string strGmailAccountIsNotSpecified { get { return Text("strGmailAccountIsNotSpecified"); } }
        internal static string strEmailIsNotSpecified { get { return Text("strEmailIsNotSpecified"); } }
        internal static string strAddressIsNotEmail { get { return Text("strAddressIsNotEmail"); } }
        internal static string strPasswordIsNotSpecified { get { return Text("strPasswordIsNotSpecified"); } }
        internal static string strLogFileIsNotSpecified { get { return Text("strLogFileIsNotSpecified"); } }
    }
}
