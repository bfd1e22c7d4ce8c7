namespace SelroNix.GoogleApps.GMailBackup.Console
{
    /// <summary>
    /// One archived folder (label) of an account.
    /// </summary>
    public class MailboxFolder
    {
        public MailboxFolder(string userEmail, FolderNode node)
        {
            UserEmail = userEmail;
            Node = node;
        }

        public string UserEmail { get; private set; }
        public FolderNode Node { get; private set; }
        public string Title { get { return Node.Name; } }
    }
}
