/*
 * Wraps a MailKit ImapClient for one mailbox session. The session is built with the protocol
 * logger chosen by AppLog. Connect must be called first, then Authenticate or LoginWithPassword
 * must succeed before the folder calls can work, and Disconnect ends the session. Folder lookups
 * go through the first personal namespace: GetFolders lists its root and the folders below it,
 * CreateFolder creates under that root, and GetOrCreateFolder reuses a folder with a matching name
 * or creates one. AppendToFolder opens the named folder read-write and uploads messages with no
 * flags. ExpungeByHeader removes messages whose header, named by a resource string, contains a
 * given id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MimeKit;

/// <summary>
/// Pairs one MIME message with the IMAP folders it belongs to, each with a ulong id; enumerating
/// yields the folders, not the ids.
/// </summary>
public class MessageFolderMap : IEnumerable<ImapFolder>
{
    private readonly MimeMessage m_mimeMessage;
    private readonly Dictionary<ImapFolder, ulong> m_folders;
    
    public MessageFolderMap( MimeMessage p_mimeMessage )
    {
        m_mimeMessage = p_mimeMessage;
        m_folders = new Dictionary<ImapFolder, ulong>();
    }

    public MimeMessage Message 
    {
        get 
        {
            return m_mimeMessage; 
        }
    }

    public void AddFolder( ImapFolder p_folder, ulong p_id )
    {
        // A folder that is already present keeps its first id. For example, AddFolder(inbox, 5)
        // followed by AddFolder(inbox, 9) leaves 5.
        if ( m_folders.ContainsKey( p_folder ) == false ) m_folders.Add( p_folder, p_id );
    }

    public IEnumerator<ImapFolder> GetEnumerator()
    {
        return m_folders.Keys.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

public class ImapSession
{
    private readonly ImapClient m_imapClient;

    public bool IsConnected 
    {
        get 
        { 
            return m_imapClient.IsConnected; 
        }
    }

    public ImapSession()
    {
        IProtocolLogger logger = AppLog.CreateProtocolLogger();
        m_imapClient = new ImapClient( logger );
    }

    public void Connect( ImapEndPoint p_imapEndPoint )
    {
        // On a session that is already connected this does nothing, so a different end point
        // passed at that point is ignored.
        if ( m_imapClient.IsConnected == false )
        {
            m_imapClient.Connect(
                p_imapEndPoint.Host,
                p_imapEndPoint.Port,
                p_imapEndPoint.UseSSL );
        }
    }

    public string LoginWithPassword( string p_user, string p_pass )
    {
        NetworkCredential credentials = new NetworkCredential()
        {
            UserName = p_user,
            Password = p_pass
        };

        return Authenticate( credentials );
    }

    public string Authenticate( NetworkCredential p_credentials )
    {
        // XOAUTH2 (an access token as the password) is tried first, as Gmail wants it for tokens;
        // when refused, the server's other mechanisms are tried with the same credentials.
        try { m_imapClient.Authenticate( new MailKit.Security.SaslMechanismOAuth2( p_credentials ) ); }
        catch ( MailKit.Security.AuthenticationException ) { m_imapClient.Authenticate( p_credentials ); }
        // The result is "True" or "False" as text. When both mechanisms are refused, the second
        // AuthenticationException propagates and nothing is returned.
        string result = m_imapClient.IsAuthenticated.ToString();

        return result;
    }

    private void _AppendMessages( ImapFolder f, IEnumerable<MimeMessage> messages, CancellationToken cancellationToken )
    {
        List<MessageFolderMap> entitiesOfThisFolder = new List<MessageFolderMap>();

        foreach( MimeMessage message in messages )
        {
            // Each message is uploaded as soon as it is reached, so if one Append throws, the
            // messages before it stay in the folder.
            f.Append( message, MessageFlags.None );

            MessageFolderMap entity = new MessageFolderMap( message );
            entitiesOfThisFolder.Add( entity );
        }
    }

    public void Disconnect( bool p_quit = true )
    {
        AppLog.LogDebug( Resources.LogStrings.Disconnecting() );
        // The default sends quit (LOGOUT) before closing the connection.
        m_imapClient.Disconnect( quit : p_quit );
        string result = m_imapClient.IsConnected.ToString();

        AppLog.LogDebug( 
            string.Format( 
                Resources.LogStrings.DisconnectedFormat(), 
                result ) );
    }

    public void AppendToFolder( string p_folder, IEnumerable<MimeMessage> p_messages, CancellationToken p_cancellationToken )
    {
        AppLog.LogInfo( Resources.LogStrings.AppendingToFolder() );
        // The folder is looked up by full path, so it must already exist. It is opened read-write
        // before any message is appended.
        ImapFolder folder = (ImapFolder)m_imapClient.GetFolder( p_folder );
        OpenFolder( folder, FolderAccess.ReadWrite );
        _AppendMessages( folder, p_messages, p_cancellationToken );
    }

    public static void ExpungeByHeader( ImapFolder p_folder, CancellationToken p_cancellationToken, string p_messageId )
    {
        AppLog.LogInfo( Resources.LogStrings.RemovingEarlierCopies() );

        var query = SearchQuery.HeaderContains( Resources.LogStrings.MessageIdHeader(), p_messageId );
        // This method is static and acts on whatever folder it is given. The caller must already
        // have opened that folder read-write, because the search, the flag change and the expunge
        // all act on the open folder.
        var incompletes = p_folder.Search( query, p_cancellationToken );

        if ( incompletes.Count > 0 )
        {
            AppLog.LogInfo( Resources.LogStrings.ExpungingPrefix() + incompletes.Count + Resources.LogStrings.EarlierCopiesSuffix() );
            // Only messages flagged as deleted are expunged.
            p_folder.AddFlags( incompletes, MessageFlags.Deleted, true, p_cancellationToken );
            // Passing the found UIDs limits the expunge to these messages; other messages already
            // flagged as deleted in the folder are left alone.
            p_folder.Expunge( incompletes, p_cancellationToken );
        }
    }

    public void OpenFolder( ImapFolder p_folder, FolderAccess p_folderAccess )
    {
        try
        {
            AppLog.LogDebug( 
                Resources.LogStrings.OpeningFolderPrefix() 
                + p_folder.FullName 
                + Resources.LogStrings.FolderAccessPrefix() 
                + p_folderAccess 
                + Resources.LogStrings.FolderAccessSuffix() );
            p_folder.Open( p_folderAccess );
            AppLog.LogDebug( Resources.LogStrings.FolderOpened() );
        }
        catch( System.Exception ex )
        {
            var errormessage = string.Format(
                Resources.LogStrings.OpenFolderErrorFormat(),
                p_folder.FullName );
            AppLog.LogErrorException( errormessage, ex );
            AppLog.LogWarning( errormessage );
            // The bare throw rethrows the original exception with its stack trace after it has
            // been logged.
            throw;
        }
    }

    internal IList<ImapFolder> GetFolders()
    {
        // The namespace's root folder (no full name) comes first, then every folder under it.
        FolderNamespace ns = m_imapClient.PersonalNamespaces[ 0 ];
        // The list is rebuilt on every call, so element 0 is always the namespace root that
        // CreateFolder relies on.
        return new[] { m_imapClient.GetFolder( ns ) }.Concat( m_imapClient.GetFolders( ns ) ).Cast<ImapFolder>().ToList();
    }

    public ImapFolder CreateFolder( string p_folder, CancellationToken p_cancellationToken )
    {
        ImapFolder root = GetFolders()[ 0 ];
        // The true argument creates the folder as one that can hold messages, directly under the
        // namespace root.
        ImapFolder result = (ImapFolder)root.Create( p_folder, true, p_cancellationToken );

        return result;
    }

    // A meglévő mappa megnyitja vagy, ha nem létezik a mappa akkor létrehozza.
    public ImapFolder GetOrCreateFolder( string p_folderName, CancellationToken p_cancellationToken )
    {
        IList<ImapFolder> root = GetFolders();
        ImapFolder result = null;

        foreach ( ImapFolder f in root )
        {
            // Matching uses the short Name with an ordinal, case-sensitive comparison, and the
            // first match in GetFolders order is taken.
            if ( f.Name == p_folderName )
            {
                result = f;
                break;
            }
        }

        if ( result == null )
        {
            result = CreateFolder( p_folderName, p_cancellationToken );
        }
        else
        {
            // Only an existing folder is opened here; a newly created folder is returned without
            // being opened.
            OpenFolder( 
                result, 
                FolderAccess.ReadWrite );
        }

        return result;
    }

    public enum SessionMode
    {
        Default,
        Alternate
    }
}
