/*
 * Gives the wizard's two images, logo and instal, by name from this assembly's
 * SetupBootstraper.Properties.Resources resources, through one ResourceManager that is built on
 * first use and then reused.
 */
namespace SetupBootstraper.Properties
{
    /// <summary>
    ///   A strongly-typed resource class for the wizard's images.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("SetupBootstraper.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// GetObject yields null for a name the resources lack, and the cast lets that null
        /// through, so a missing image reaches the caller as null rather than an exception.
        /// </summary>
        private static global::System.Drawing.Bitmap Image(string name)
        {
            return (global::System.Drawing.Bitmap)ResourceManager.GetObject(name);
        }

        internal static global::System.Drawing.Bitmap logo { get { return Image("logo"); } }
        internal static global::System.Drawing.Bitmap instal { get { return Image("instal"); } }
    }
}
