/*
 * Uploads stored messages into an IMAP folder, rebuilding each one from its saved file plus
 * attachments the archive keeps in separate files. AppendMessages creates the folder if needed and
 * checks its message count: an empty folder gets plain appends, while otherwise each message first
 * has any copy with the same Message-ID expunged, so a rerun replaces rather than duplicates.
 * After every append the Appended event reports the running count and byte total.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MailKit;
using MailKit.Net.Imap;
using MimeKit;
using System.Threading;

public class MessageAppender
{

    /// <summary>
    /// Event data with the running totals of messages and bytes appended by one MessageAppender so
    /// far.
    /// </summary>
    public class AppendedArgs : EventArgs
    {
        private int count;
        private long bytes;

        public int GetCount()
        {
            return count;
        }

        private void SetCount(int value)
        {
            count = value;
        }

        public long GetBytes()
        {
            return bytes;
        }

        private void SetBytes(long value)
        {
            bytes = value;
        }

        internal AppendedArgs(int count, long bytes)
        {
            SetCount(count);
            SetBytes(bytes);
        }
    }

    private readonly IMailArchive archive;
    private readonly ImapSession session;
    private int appendedCount;
    private long appendedBytes;
    public event EventHandler<AppendedArgs> Appended;

    public MessageAppender(IMailArchive archive, ImapSession session)
    {
        this.archive = archive;
        this.session = session;
    }

    public void AppendMessages(string folderName, IList<MessageAttachments> messages, CancellationToken cancellationToken)
    {
        ImapFolder folder = session.GetOrCreateFolder(folderName, cancellationToken);
        // Status refreshes folder.Count from the server before it is read below.
        folder.Status(StatusItems.Count, cancellationToken);
        if (folder.Count == 0)
        {
            AppendToEmptyFolder(folder, messages, cancellationToken);
            return;
        }
        AppendWithDuplicateCheck(folder, messages, cancellationToken);
    }

    private void RaiseAppended(int size)
    {
        // The totals are never reset, so they add up across every AppendMessages call on this
        // instance.
        appendedCount++;
        appendedBytes += size;
        EventHandler<AppendedArgs> eventHandler = Appended;
        if (eventHandler != null)
        {
            eventHandler(this, new AppendedArgs(appendedCount, appendedBytes));
        }
    }

    private void AppendWithDuplicateCheck(ImapFolder folder, IEnumerable<MessageAttachments> messages, CancellationToken cancellationToken)
    {
        AppLog.LogInfo(Resources.LogStrings.AppendWithCheckStarted());
        foreach (MessageAttachments item in messages)
        {
            MimeMessage message = BuildMessage(item);
            string messageId = message.MessageId;
            // Removes messages in the folder carrying this Message-ID before the new copy goes in.
            ImapSession.ExpungeByHeader(folder, cancellationToken, messageId);
            AppLog.LogInfo(Resources.LogStrings.AppendingMessage() + message.MessageId);
            folder.Append(message, MessageFlags.None, default(CancellationToken));
            RaiseAppended(GetMessageSize(message));
        }
    }

    private void AppendToEmptyFolder(ImapFolder folder, IEnumerable<MessageAttachments> messages, CancellationToken cancellationToken)
    {
        AppLog.LogInfo(Resources.LogStrings.AppendStarted());
        foreach (MessageAttachments item in messages)
        {
            MimeMessage message = BuildMessage(item);
            AppLog.LogInfo(Resources.LogStrings.AppendingToEmpty() + message.MessageId);
            folder.Append(message, MessageFlags.None, cancellationToken);
            RaiseAppended(GetMessageSize(message));
        }
    }

    public MimeMessage BuildMessage(MessageAttachments source)
    {
        // Attachments listed on the source are added to the loaded message as extra parts.
        MimeMessage result = MimeMessage.Load(source.FilePath, default(CancellationToken));
        AddAttachments(source.Attachments, result);
        return result;
    }

    private void AddAttachments(IEnumerable<MessageAttachments.AttachmentPart> attachments, MimeMessage mimeMessage)
    {
        foreach (MessageAttachments.AttachmentPart attachment in attachments)
        {
            // Content references are skipped; every other attachment is rebuilt from a header file
            // and a data file whose paths the archive supplies.
            if (!attachment.IsContentReference)
            {
                string headerPath;
                string dataPath;
                archive.GetAttachmentPaths(attachment, out headerPath, out dataPath);
                MimePart part = CreateAttachmentPart(headerPath, dataPath);
                AddPart(mimeMessage, part);
            }
        }
    }

    private static void AddPart(MimeMessage message, MimePart part)
    {
        // The loaded body must be a Multipart; any other body makes the cast yield null and Add
        // throw.
        Multipart multipart = message.Body as Multipart;
        multipart.Add(part);
    }

    private static MimePart CreateAttachmentPart(string headerPath, string attachmentPath)
    {
        HeaderList headerList = ReadHeaders(headerPath);
        // Content-Type is taken out of the list because it already sets the part's type; every
        // other stored header is copied onto the part below.
        string contentTypeValue = headerList[Resources.LogStrings.ContentTypeHeader()];
        if (!string.IsNullOrEmpty(contentTypeValue))
        {
            headerList.Remove(Resources.LogStrings.ContentTypeHeader());
        }
        ContentType contentType = ContentType.Parse(contentTypeValue);
        MimePart mimePart = new MimePart(contentType);
        using (FileStream baseStream = global::System.IO.File.Open(attachmentPath, FileMode.Open, FileAccess.Read))
        {
            MemoryStream contentStream = ReadToMemory(baseStream);
            // ContentEncoding.Default tells MimeKit the stream holds the data as is, not in a
            // transfer encoding.
            mimePart.Content = new MimeContent(contentStream, ContentEncoding.Default);
        }
        foreach (Header item in headerList)
        {
            mimePart.Headers.Add(item);
        }
        return mimePart;
    }

    private static MemoryStream ReadToMemory(FileStream fileStream)
    {
        // Copies in 4096-byte blocks until a read returns fewer: a 10000-byte file takes reads of
        // 4096, 4096 and 1808, and an 8192-byte file ends on a read of 0. The stream is sized to
        // the file length up front.
        byte[] buffer = new byte[4096];
        MemoryStream memoryStream = new MemoryStream((int)fileStream.Length);
        int num = 0;
        do
        {
            num = fileStream.Read(buffer, 0, 4096);
            memoryStream.Write(buffer, 0, num);
        }
        while (4096 == num);
        return memoryStream;
    }

    private static HeaderList ReadHeaders(string headerPath)
    {
        HeaderList headerList = new HeaderList();
        using (StreamReader streamReader = global::System.IO.File.OpenText(headerPath))
        {
            // Keeps the name of the last header so that folded lines can be added to its value.
            string text = string.Empty;
            while (!streamReader.EndOfStream)
            {
                string input = streamReader.ReadLine();
                // The name ends at the first colon. A folded line (starting with white space) goes
                // on the previous header's value. The empty line that ends the block is skipped.
                string[] array = input.Split(new[] { ':' }, 2);
                if (array.Length > 1 && !char.IsWhiteSpace(input[0]))
                {
                    text = array[0];
                    // For "Content-Type: text/plain" the name is "Content-Type" and the value
                    // "text/plain" once the leading space is trimmed.
                    headerList.Add(array[0], array[1].TrimStart(' '));
                }
                else if (input.Length > 0)
                {
                    // The folded line is appended with its leading white space kept.
                    headerList[text] += input;
                }
            }
        }
        return headerList;
    }

    private static int GetMessageSize(MimeMessage message)
    {
        // The size is found by writing the whole message to memory and taking the stream length.
        MemoryStream stream = new MemoryStream();
        message.WriteTo(stream, default(CancellationToken));
        return (int)stream.Length;
    }
}
