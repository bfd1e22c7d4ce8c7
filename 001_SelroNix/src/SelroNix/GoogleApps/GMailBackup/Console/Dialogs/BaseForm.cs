using System.Windows.Forms;

namespace SelroNix.GoogleApps.GMailBackup.Console.Dialogs
{
    /// <summary>
    /// Common base of the program's dialogs: opened centred on their owner.
    /// </summary>
    public class BaseForm : Form
    {
        public BaseForm()
        {
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
