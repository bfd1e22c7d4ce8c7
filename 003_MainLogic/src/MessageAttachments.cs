/*
 * Holds one archived message together with descriptions of its attachments, and saves or opens
 * those attachments. Each AttachmentPart records a file name, a storage reference in ContentId, a
 * part index and a path. It also holds a back-reference to its owning MessageAttachments, which
 * the constructor sets. An attachment whose ContentId starts with the content-reference marker is
 * read from the MIME file at FilePath, where the matching body part is decoded into a temporary
 * file. Any other attachment is opened as a path taken from ContentId. SaveAttachments copies each
 * attachment into a folder and asks a ConflictResolver what to do when a file of that name already
 * exists.
 */
using System.Collections.Generic;
using System.IO;
using MimeKit;

public class MessageAttachments
{
    /// <summary>
    /// Answers from a ConflictResolver. Rename picks a free numbered name, Overwrite replaces the
    /// existing file, Skip leaves it untouched, and Cancel stops saving the remaining attachments.
    /// </summary>
    public enum ConflictAction
    {
        Rename,
        Overwrite,
        Skip,
        Cancel
    }

    /// <summary>
    /// When the resolver sets isCancelled to true, SaveAttachments reuses the returned action for
    /// every later clash instead of asking again.
    /// </summary>
    public delegate ConflictAction ConflictResolver( string attachmentName, out bool isCancelled );

    public class AttachmentPart
    {
        public bool IsContentReference
        {
            get
            {
                // A ContentId starting with the marker means the data lives inside the message
                // file; otherwise OpenAttachment treats ContentId as a file path.
                return this.ContentId.StartsWith( Resources.LogStrings.ContentIdPrefix() );
            }
        }

        public string GetContentId()
        {
            if ( IsContentReference == false ) throw new System.InvalidOperationException( Resources.LogStrings.NotContentReference() );

            // Strips the marker plus the one character that AttachmentStore.SaveEntry writes after
            // it; the rest is the content id.
            int length = ContentId.Length - Resources.LogStrings.ContentIdPrefix().Length - 1;
            // For example, with a marker of 4 characters and ContentId "XXXX:abc" (8 characters),
            // length is 8-4-1=3 and Substring(5,3) gives "abc". A ContentId that is only the
            // marker gives a length of -1, and Substring throws.
            string result = ContentId.Substring( Resources.LogStrings.ContentIdPrefix().Length + 1, length );

            return result;
        }

        private string m_fileName;
        public string FileName 
        {
            get 
            { 
                return m_fileName; 
            } 
        }

        public void SetFileName( string p_fileName )
        {
            m_fileName = p_fileName;
        }

        private string m_contentId;
        public string ContentId 
        {
            get
            {
                return m_contentId;
            }
        }

        public void SetContentId( string p_contentId )
        {
            m_contentId = p_contentId;
        }

        private int m_partIndex;
        public int PartIndex 
        {
            get 
            { 
                return m_partIndex; 
            }
        }

        public void SetPartIndex( int p_partIndex )
        {
            m_partIndex = p_partIndex;
        }

        private string m_storagePath;
        public string StoragePath 
        {
            get 
            { 
                return m_storagePath; 
            }
        }

        public void SetStoragePath( string p_storagePath )
        {
            m_storagePath = p_storagePath;
        }

        private MessageAttachments m_owner;
        public MessageAttachments Owner 
        {
            get 
            { 
                return m_owner; 
            }
        }

        public void SetOwner( MessageAttachments p_owner )
        {
            m_owner = p_owner;
        }

        public void SaveTo( string p_fileName )
        {
            // Owner must already be set, which the MessageAttachments constructor does. Disposing
            // the source after the copy releases whatever OpenAttachment created, and File.Copy
            // with true overwrites an existing target.
            using ( FileSourceBase attachment = Owner.OpenAttachment( this ) )
            {
                File.Copy( attachment.GetPath(), p_fileName, true );
            }
        }
    }

    private readonly string m_extractPath;

    public MessageAttachments( 
        MimeMessage p_archiveEnvelope, 
        int p_size, 
        string p_extractPath, 
        IList<AttachmentPart> p_attachments )
    {
        m_extractPath = p_extractPath;
        Message = p_archiveEnvelope;
        Size = p_size;
        // HasAttachments is fixed here from the count. The list is kept by reference, so later
        // changes to it show in Attachments but not in HasAttachments.
        HasAttachments = p_attachments.Count != 0;

        foreach ( AttachmentPart attachment in p_attachments )
        {
            // Each part needs its owner before SaveTo can work, because SaveTo reads the data
            // through the owner.
            attachment.SetOwner( this );
        }

        Attachments = p_attachments;
    }

    public string FilePath 
    {
        get 
        { 
            return m_extractPath; 
        }
    }

    private MimeMessage m_AttachedMessage;
    public MimeMessage Message 
    {
        get 
        { 
            return m_AttachedMessage; 
        }
        private set 
        {
            m_AttachedMessage = value;
        }
    }

    public string FromAddress 
    {
        get 
        { 
            return Message.From.ToString(); 
        }
    }

    public string Subject 
    {
        get 
        {
            return Message.Subject;
        }
    }

    public string ToAddress 
    {
        get 
        { 
            return Message.To.ToString(); 
        }
    }

    public System.DateTimeOffset Date 
    {
        get 
        { 
            return Message.Date; 
        }
    }

    public System.DateTimeOffset DateSent 
    {
        get 
        { 
            // DateSent and DateReceived both return the message's Date header value.
            return Date; 
        }
    }

    public System.DateTimeOffset DateReceived 
    {
        get 
        { 
            return Date; 
        }
    }

    private int m_size;
    public int Size 
    {
        get 
        { 
            return m_size; 
        }
        private set 
        { 
            m_size = value; 
        }
    }

    private bool m_hasAttachments;
    public bool HasAttachments 
    {
        get 
        { 
            return m_hasAttachments; 
        }
        private set 
        {
            m_hasAttachments = value;
        }
    }

    private IEnumerable<AttachmentPart> m_attachments;
    public IEnumerable<AttachmentPart> Attachments 
    {
        get 
        { 
            return m_attachments; 
        }
        private set 
        { 
            m_attachments = value; 
        }
    }

    private static ConflictResolver m_actionOnUniqueness;

    public void SaveAttachments( string p_extractPath, ConflictResolver p_actionOnUniqueness )
    {
        // A resolver passed by the caller wins. With null, one static default is created, cached
        // for all instances and reused. Because that default throws IOException on the first
        // clash, passing null makes any name clash abort the save.
        ConflictResolver resolver = p_actionOnUniqueness == null
            ? m_actionOnUniqueness = m_actionOnUniqueness == null
                ? new ConflictResolver( _DefaultActionOnUniqueness )
                : m_actionOnUniqueness
            : p_actionOnUniqueness;

        bool cancellationRequested = false;
        ConflictAction lastAction = ConflictAction.Cancel;

        foreach ( AttachmentPart attachment in Attachments )
        {
            string filename = Path.GetFileName( attachment.FileName );

            List<string> existings = new List<string>();

            // The target folder is listed again for each attachment, so files saved earlier in
            // this loop count as clashes for later ones; the folder must exist or EnumerateFiles
            // throws.
            IEnumerable<string> files = Directory.EnumerateFiles( p_extractPath );
            foreach ( string file in files )
            {
                existings.Add( Path.GetFileName( file ) );
            }

            bool nameExists = existings.Contains( filename );

            if ( nameExists )
            {
                // Once the resolver sets cancellation, lastAction stays fixed and applies to every
                // later clash. For example, a returned Skip then skips all later clashing files
                // without asking.
                if ( !cancellationRequested )
                    lastAction = resolver( attachment.FileName, out cancellationRequested );

                ConflictAction action = lastAction;

                switch ( action )
                {
                    case ConflictAction.Overwrite:
                        {
                            break;
                        }

                    case ConflictAction.Skip:
                        {
                            continue;
                        }

                    case ConflictAction.Rename:
                        {
                            string ext = Path.GetExtension( filename );
                            string nameNoExt = Path.GetFileNameWithoutExtension( filename );

                            // Tries counters 1, 2, 3 and so on: for "report.pdf", the name is
                            // "report" plus the formatted suffix plus ".pdf", and the first
                            // combination not already in the folder listing is taken.
                            for ( int i = 1; i < int.MaxValue; i++ )
                            {
                                string conflictReconcile = string.Format(
                                    Resources.LogStrings.NameClashSuffixFormat(), 
                                    i.ToString() );

                                string newName = nameNoExt + conflictReconcile + ext;
                                
                                nameExists = existings.Contains( newName );
                                if ( nameExists == false )
                                {
                                    filename = newName;
                                    break;
                                }
                            }

                            break;
                        }

                    case ConflictAction.Cancel:
                        {
                            // Cancel returns at once, and attachments already saved stay on disk.
                            return;
                        }

                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
            else
            {
                filename = Path.GetFileName( attachment.FileName );
            }

            string attachmentExtractionPath = Path.Combine( p_extractPath, filename );
            attachment.SaveTo( attachmentExtractionPath );
        }
    }

    public FileSourceBase OpenAttachment( AttachmentPart p_attachment )
    {
        string attachmentName = p_attachment.ContentId;

        if ( p_attachment.IsContentReference )
        {
            // The whole message file is parsed again for each content reference that is opened.
            MimeMessage localMessage = MimeMessage.Load( FilePath );
            string id = p_attachment.GetContentId();
            MimePart entity = _GetTarget( id, localMessage );
            TempFile result = _CreateTempFileFromEntity( p_attachment, entity );
            return result;
        }

        return new PathFileSource( attachmentName );
    }

    private static TempFile _CreateTempFileFromEntity( AttachmentPart p_attachment, MimePart p_entity )
    {
        string ext = Path.GetExtension( p_attachment.FileName );
        // The temporary file keeps the attachment's extension, so programs that go by extension
        // can still recognise it.
        TempFile temp = new TempFile( ext );
        // The stream is flushed but not closed, so the handle stays open until the temp file is
        // disposed; a failed decode disposes the temp file at once.
        FileStream s = new FileStream( temp.GetHandle(), FileAccess.ReadWrite );
        try
        {
            // DecodeTo undoes the transfer encoding, such as base64, so the temporary file holds
            // the raw attachment bytes.
            p_entity.Content.DecodeTo( s );
        }
        catch
        {
            temp.Dispose();
            throw;
        }
        s.Flush();

        return temp;
    }

    private static MimePart _GetTarget( string p_id, MimeMessage localMessage )
    {
        MimePart result = null;
        foreach ( MimePart mibodypart in localMessage.BodyParts )
        {
            // The first body part whose Content-ID equals the id wins; the result is null when
            // none matches.
            if ( mibodypart.ContentId == p_id )
            {
                result = mibodypart;
                break;
            }
        }

        return result;
    }

    private static ConflictAction _DefaultActionOnUniqueness( string p_attachmentName, out bool p_isCancelled )
    {
        // The default resolver never returns: any clash throws IOException, and files saved before
        // it stay in place.
        throw new System.IO.IOException( Resources.LogStrings.FileAlreadyExists() );
    }
}
