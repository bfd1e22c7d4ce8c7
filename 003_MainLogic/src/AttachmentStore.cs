/// <summary>
/// Covers the file side of the archive and the plain records exchanged with the store.
/// AttachmentStore maps registered folder ids to directories under the configured data folder and
/// writes message files named from their UID. It also writes each attachment's decoded content next
/// to its headers and reads stored messages back as headers only. Folder-name joins go through
/// CombineWithin, which rejects results outside their base. FolderNode forms a parent-linked tree
/// whose ToString joins names from the root.
/// </summary>
public class StoredItem {
    public int Uid { get; set; }
    public int Revision { get; set; }
    public string Label { get; set; }
    public System.DateTime Timestamp { get; set; }
    public int Size { get; set; }
    public string FilePath { get; set; }
}
/// <summary>
/// StartFullRun and StartIncrementalRun fill only MailboxName, Reason and RunId, and the record is
/// then handed back to EndRun.
/// </summary>
public class ProcessingRecord {
    public System.Nullable<int> RunId { get; set; }
    public BackupMode Kind { get; set; }
    public string MailboxName { get; set; }
    public System.DateTime Started { get; set; }
    public System.Nullable<System.DateTime> Ended { get; set; }
    public System.Nullable<long> Bytes { get; set; }
    public System.Nullable<int> Retries { get; set; }
    public SelroNix.GoogleApps.GMailBackup.MainLogic.DataEngine.DataItems.StopReason Reason { get; set; }
}
public class AttachmentStore {
    private const string HeadersSuffix = ".headers";
    public const string AttachmentsSuffix = ".attachments";
    private readonly SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations.DataEngineConfiguration configuration;
    /// <summary>
    /// Filled only by RegisterFolder. GetFolderRoot throws KeyNotFoundException for an id that was
    /// never registered.
    /// </summary>
    protected System.Collections.Generic.Dictionary<int, string> pathsByFolder;
    public AttachmentStore(SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations.DataEngineConfiguration configuration) {
        pathsByFolder = new System.Collections.Generic.Dictionary<int, string>();
        this.configuration = configuration;
    }
    /// <summary>
    /// Save memory as file
    /// </summary>
    /// <param name="fileName">file name</param>
    public void SaveAttachment(int folderId, string subFolderName, byte[] data, int count, ulong uid, out string fileName) {
        string folder = this.GetSubFolder(folderId, subFolderName);
        // The name is built from the UID with a resource format and extension. Exporting the same
        // UID into the same subfolder reuses the path, and File.Create overwrites the file.
        fileName = System.IO.Path.Combine(folder, uid.ToString(Resources.LogStrings.MessageFileUidFormat()) + Resources.LogStrings.MessageFileExtension());
        using (System.IO.FileStream file = System.IO.File.Create(fileName)) {
            file.Write(data, 0, count);
        }
    }
    public void RegisterFolder(string folderName, int folderId) {
        // The first registration for an id wins, and later calls with a different name leave the
        // path unchanged.
        if (!pathsByFolder.ContainsKey(folderId)) {
            string path = this.EnsureDataFolder(folderName);
            pathsByFolder.Add(folderId, path);
        }
    }
    private string GetSubFolder(int folderId, string subFolderName) {
        string root = this.GetFolderRoot(folderId);
        string path = CombineWithin(root, subFolderName);
        if (!System.IO.Directory.Exists(path)) {
            System.IO.Directory.CreateDirectory(path);
        }
        return path;
    }
    private string GetFolderRoot(int folderId) {
        return pathsByFolder[folderId];
    }
    private static string CombineWithin(string baseFolder, string name) {
        string path = System.IO.Path.Combine(baseFolder, name);
        char[] separators = new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
        string basePath = System.IO.Path.GetFullPath(baseFolder.Length == 0 ? "." : baseFolder).TrimEnd(separators);
        string fullPath = System.IO.Path.GetFullPath(path.Length == 0 ? "." : path).TrimEnd(separators);
        // Accepts the base itself or anything strictly under it, compared without regard to case.
        // Example: base C:\data with Inbox passes, while ..\other resolves to C:\other and throws.
        // Appending the separator keeps C:\database from matching.
        if (!string.Equals(fullPath, basePath, System.StringComparison.OrdinalIgnoreCase)
            && !fullPath.StartsWith(basePath + System.IO.Path.DirectorySeparatorChar, System.StringComparison.OrdinalIgnoreCase)) {
            throw new System.ArgumentException("The folder name resolves outside of its base folder.", "name");
        }
        return path;
    }
    public string EnsureDataFolder(string folderName) {
        string path = CombineWithin(configuration.DataFolder, folderName);
        if (!System.IO.Directory.Exists(path)) {
            System.IO.Directory.CreateDirectory(path);
        }
        return path;
    }
    public long GetFreeSpace() {
        try {
            // The first two characters serve as the drive, so D:\Backup gives D:. A shorter path
            // makes Substring throw, and the catch returns -1.
            string driveName = configuration.DataFolder.Substring(0, 2);
            System.IO.DriveInfo drive = new System.IO.DriveInfo(driveName);
            return drive.AvailableFreeSpace;
        } catch (System.Exception ex) {
            AppLog.LogErrorException(Resources.LogStrings.FreeSpaceReadError(), ex);
            return -1L;
        }
    }
    public static void SaveEntry(MimeKit.MimeEntity entity, string folder, int index, out int size, out string path) {
        using (System.IO.MemoryStream buffer = new System.IO.MemoryStream()) {
            bool isAttachment = entity.ContentDisposition.IsAttachment;
            string baseName = index.ToString(Resources.LogStrings.AttachmentIndexFormat());
            string fileName = entity.ContentDisposition.FileName;
            // Falls back to a prefix plus the formatted index when no file name is present, and
            // only its extension is used.
            fileName = string.IsNullOrEmpty(fileName) ? Resources.LogStrings.AttachmentFileNamePrefix() + index.ToString(Resources.LogStrings.AttachmentIndexFormat()) : fileName;
            // A MimePart is decoded from its transfer encoding and an attached message is written
            // whole. Any other entity type throws.
            if (entity is MimeKit.MimePart) {
                MimeKit.MimePart part = (MimeKit.MimePart)entity;
                part.Content.DecodeTo(buffer, default(System.Threading.CancellationToken));
            } else if (entity is MimeKit.MessagePart) {
                MimeKit.MessagePart messagePart = (MimeKit.MessagePart)entity;
                messagePart.Message.WriteTo(buffer, default(System.Threading.CancellationToken));
            } else {
                throw new System.NotImplementedException(Resources.LogStrings.UnsupportedEntityType() + entity.GetType());
            }
            size = (int)buffer.Length;
            string extension = System.IO.Path.GetExtension(fileName);
            // Only real attachments get files: the content is named by the formatted index plus
            // the original extension, with a headers file sharing that base name. Other parts get
            // a content-id reference as their path.
            if (isAttachment) {
                path = baseName + extension;
                path = System.IO.Path.Combine(folder, path);
                using (System.IO.FileStream file = System.IO.File.Create(path)) {
                    byte[] data = buffer.GetBuffer();
                    file.Write(data, 0, size);
                }
                string headersPath = baseName + Resources.LogStrings.HeadersFileExtension();
                headersPath = System.IO.Path.Combine(folder, headersPath);
                using (System.IO.FileStream headers = System.IO.File.Create(headersPath)) {
                    entity.Headers.WriteTo(headers, default(System.Threading.CancellationToken));
                }
            } else {
                path = Resources.LogStrings.ContentIdReferencePrefix() + entity.ContentId;
            }
        }
    }
    public static MessageAttachments LoadMessage(StoredItem item, System.Collections.Generic.IList<MessageAttachments.AttachmentPart> parts) {
        MessageAttachments result;
        using (System.IO.FileStream file = System.IO.File.Open(item.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read)) {
            System.IO.StreamReader reader = new System.IO.StreamReader(file);
            System.IO.MemoryStream headers = new System.IO.MemoryStream();
            System.IO.StreamWriter writer = new System.IO.StreamWriter(headers);
            string line;
            // Copies lines through the first empty line or end of file, so Load parses only the
            // header block.
            do {
                line = reader.ReadLine();
                writer.WriteLine(line);
            } while (!string.IsNullOrEmpty(line));
            writer.Flush();
            headers.Seek(0L, System.IO.SeekOrigin.Begin);
            MimeKit.MimeMessage message = MimeKit.MimeMessage.Load(headers, default(System.Threading.CancellationToken));
            // The size reported is the whole stored file length, even though only headers were
            // parsed.
            result = new MessageAttachments(message, (int)file.Length, item.FilePath, parts);
        }
        return result;
    }
    public void GetArchivePaths(MessageAttachments.AttachmentPart part, out string headersPath, out string contentPath) {
        if (part.IsContentReference) {
            throw new System.InvalidOperationException();
        }
        string folder = System.IO.Path.GetDirectoryName(part.ContentId);
        contentPath = part.ContentId;
        // The headers file sits beside the content file with the content extension dropped, so
        // dir\N.pdf pairs with dir\N plus the headers extension.
        string headersName = System.IO.Path.GetFileNameWithoutExtension(contentPath) + Resources.LogStrings.HeadersFileExtension();
        headersPath = System.IO.Path.Combine(folder, headersName);
    }
}
public class FolderNode {
    private readonly System.Collections.Generic.IList<FolderNode> children;
    private readonly int level;
    private readonly FolderNode parent;
    public int Level {
        get { return level; }
    }
    public FolderNode(string name, int level, FolderNode parent = null) {
        Name = name;
        this.level = level;
        this.parent = parent;
        children = new System.Collections.Generic.List<FolderNode>();
    }
    /// <summary>
    /// A child's level defaults to 0 and is not derived from this node's level.
    /// </summary>
    public FolderNode AddChild(string name, int level = 0) {
        FolderNode child = new FolderNode(name, level, this);
        children.Add(child);
        return child;
    }
    public string Name { get; private set; }
    public System.Collections.Generic.IEnumerable<FolderNode> Children {
        get { return children; }
    }
    public FolderNode Parent {
        get { return parent; }
    }
    public override string ToString() {
        //Its necessary to reverse the order of the labels
        //So we first put them in a stack
        System.Collections.Generic.Stack<FolderNode> stack = new System.Collections.Generic.Stack<FolderNode>();
        // Pushing this node and then each ancestor leaves the root on top.
        stack.Push(this);
        FolderNode node;for (node = Parent; node != null; node = node.Parent) {
            stack.Push(node);
        }
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        bool separate = false;//the first value should not be a separator
        //Then we can use a normal top to bottom order
        while (stack.Count != 0) {
            // Pops from the root down, so Inbox with a child Work prints Inbox\Work.
            FolderNode current = stack.Pop();
            if (separate) {
                builder.Append('\\');
            }separate = true;builder.Append(current.Name);
        }return builder.ToString();
    }
}
public class MailboxNode : FolderNode {
    /// <summary>
    /// Hides the integer Level with a string that holds the name. Code that sees the object as a
    /// FolderNode still reads the integer.
    /// </summary>
    public new string Level { get; private set; }
    public MailboxNode(string name, int level) : base(name, level, null) {
        Level = name;
    }
}
