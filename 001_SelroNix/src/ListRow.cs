using System;

/// <summary>
/// One archived message as the message list shows it.
/// </summary>
public class ListRow
{
	public enum FileExistsChoice
	{
		fileExistsSkip,
		fileExistsOverwrite,
		fileExistsOverwriteIfNewer,
		fileExistsAutoRename
	}

	public ListRow(MessageAttachments message)
	{
		Message = message;
	}

	public MessageAttachments Message { get; private set; }
	public string From { get { return Message.FromAddress; } }
	public string Subject { get { return Message.Subject; } }
	public string To { get { return Message.ToAddress; } }
	public DateTimeOffset Sent { get { return Message.DateSent; } }
	/// <summary>
	/// The stored file's length (MessageAttachments keeps it in Index).
	/// </summary>
	public long MsgLength { get { return Message.Size; } }
	public bool HasAttachments { get { return Message.HasAttachments; } }
	public string MessageFullPath { get { return Message.FilePath; } }
}
