/*
 * Copies new messages from each IMAP folder of one account into a mail archive. SyncAllFolders
 * opens each folder read-only and hands it to SyncFolder, which asks the archive for the folder's
 * last stored UID, fetches envelopes from there up, and splits messages the archive already knows
 * by Message-ID from new ones. New messages are downloaded one at a time and exported, and each
 * export raises Progress and adds a record. SelectFolder sets the current folder and folder id
 * that later steps read, so it runs first for each folder; cancellation is checked between steps
 * and surfaces as OperationCanceledException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MailKit;
using MailKit.Net.Imap;
using MimeKit;

public class ImapFolderSync
{

	private readonly IMailArchive archive;
	private readonly ImapSession session;
	private readonly string accountName;
	private readonly int accountId;
	private readonly List<Events.MessageRecord> records;

	public event Action<string, int> Progress;

	private ImapFolder currentFolder;
	private int folderId;
	public event EventHandler<Events.MessagesLoadedArgs> MessagesLoaded;
	public event EventHandler FolderOpened;

	public ImapFolderSync(string accountName, IMailArchive archive, ImapSession session)
	{
		this.accountName = accountName;
		this.archive = archive;
		this.session = session;
		records = new List<Events.MessageRecord>();
		accountId = this.archive.GetMailboxId(accountName);
		currentFolder = null;
		folderId = -1;
	}

	public void SyncAllFolders(CancellationToken cancellationToken)
	{
		IList<ImapFolder> list = session.GetFolders();
		foreach (ImapFolder item in list)
		{
			if (!string.IsNullOrEmpty(item.FullName))
			{
				try
				{
					// A cancellation thrown here is not caught by the ImapCommandException
					// handler, so it ends the whole run instead of skipping the folder.
					if (cancellationToken.IsCancellationRequested)
					{
						throw new OperationCanceledException(Resources.LogStrings.CancelledBeforeOpen());
					}
					session.OpenFolder(item, FolderAccess.ReadOnly);
				}
				catch (ImapCommandException)
				{
					// A folder the server refuses to open is skipped, and the loop goes on with
					// the next one.
					continue;
				}
				try
				{
					if (cancellationToken.IsCancellationRequested)
					{
						throw new OperationCanceledException(Resources.LogStrings.CancelledBeforeFolderSync());
					}
					SyncFolder(cancellationToken, item);
				}
				finally
				{
					try
					{
						// Closes without expunging; a failure to close is only logged, so it does
						// not replace an exception already leaving SyncFolder.
						item.Close(false);
					}
					catch (Exception ex)
					{
						AppLog.LogErrorException(Resources.LogStrings.CloseFolderFailed() + item.FullName, ex);
					}
				}
			}
		}
	}

	private void SyncFolder(CancellationToken cancellationToken, ImapFolder folder)
	{
		UniqueId? uniqueId = SelectFolder(folder);
		if (!uniqueId.HasValue)
		{
			// With no stored UID the fetch starts at UID 1, the lowest valid UID, so the whole
			// folder is read.
			uniqueId = new UniqueId?(new UniqueId(1u));
		}
		if (cancellationToken.IsCancellationRequested)
		{
			throw new OperationCanceledException(Resources.LogStrings.CancelledBeforeFetch());
		}
		// The range starts at the last stored UID itself, so that message comes back too and is
		// left for FilterNewMessages to class as known or new.
		IList<MessageSummary> summaries = FetchSummaries(uniqueId, folder, cancellationToken);
		IList<UniqueId> list = FilterNewMessages(summaries);
		if (cancellationToken.IsCancellationRequested)
		{
			throw new OperationCanceledException(Resources.LogStrings.CancelledInFolderPrefix() + folder.FullName + Resources.LogStrings.CancelledInFolderSuffix());
		}
		string text = string.Format(Resources.LogStrings.NewMessagesFormat(), list.Count);
		AppLog.LogInfo(text);
		for (int i = 0; i < list.Count; i++)
		{
			if (cancellationToken.IsCancellationRequested)
			{
				throw new OperationCanceledException(Resources.LogStrings.CancelledBeforeDownload());
			}
			UniqueId messageUid = list[i];
			// Failures are logged inside DownloadMessage and dropped here, so one bad message does
			// not stop the folder; a cancellation raised during a download is dropped too and is
			// then caught by the token check of the next iteration.
			try
			{
				DownloadMessage(cancellationToken, i, folder, messageUid);
			}
			catch (Exception)
			{
			}
		}
	}

	private void DownloadMessage(CancellationToken cancellationToken, int index, ImapFolder folder, UniqueId messageUid)
	{
		MimeMessage message = null;
		try
		{
			message = folder.GetMessage(messageUid, cancellationToken);
			AppLog.LogDebug(Resources.LogStrings.MessageDownloaded() + message.MessageId);
		}
		catch (OperationCanceledException ex)
		{
			AppLog.LogDebug(Resources.LogStrings.DownloadCancelled() + ex.Message);
			throw;
		}
		catch (Exception ex)
		{
			AppLog.LogErrorException(Resources.LogStrings.DownloadFailed(), ex);
			throw;
		}
		try
		{
			// Reached only after a successful download, so message is set here.
			StoreMessage(messageUid, message, folder.FullName);
		}
		catch (Exception ex)
		{
			string text = string.Format(Resources.LogStrings.StoreFailedFormat(), ex.Message, index);
			if (message != null)
			{
				// Replaces the first text with the index and Message-ID; the exception is logged with
				// it.
				text = string.Format(Resources.LogStrings.StoreFailedWithIdFormat(), index, message.MessageId);
			}
			AppLog.LogErrorException(text, ex);
			// The inner exception is logged on its own with its type, message and stack trace.
			if (ex.InnerException != null)
			{
				Exception inner = ex.InnerException;
				text = string.Format(Resources.LogStrings.InnerExceptionFormat(), inner.GetType(), inner.Message, inner.StackTrace);
				AppLog.LogErrorException(text, inner);
			}
			throw;
		}
	}

	protected void StoreMessage(UniqueId messageUid, MimeMessage message, string folderName)
	{
		// A message without a Message-ID is not stored and its headers are logged instead, since
		// SplitKnownMessages matches known messages by that id.
		if (string.IsNullOrEmpty(message.MessageId))
		{
			AppLog.LogError(Resources.LogStrings.MissingMessageId());
			MemoryStream memoryStream = new MemoryStream();
			message.Headers.WriteTo(memoryStream);
			// GetBuffer can return more bytes than were written, so only Length bytes are decoded.
			byte[] buffer = memoryStream.GetBuffer();
			string value = System.Text.Encoding.UTF8.GetString(buffer, 0, (int)memoryStream.Length);
			AppLog.LogError(Resources.LogStrings.MessageHeaders() + Environment.NewLine + value);
		}
		else
		{
			int messageId;
			// The archive returns the storage path and, through messageId, the id it gave the
			// message; that id is what Progress reports.
			string storagePath = archive.ExportMessage(folderName, accountId, message, messageUid.Id, out messageId);
			RaiseProgress(accountName, messageId);
			Events.MessageRecord record = new Events.MessageRecord();
			record.FolderName = folderName;
			record.StoragePath = storagePath;
			record.AccountName = accountName;
			record.SetMessageId(messageId);
			records.Add(record);
		}
	}

	private IList<MessageSummary> FetchSummaries(UniqueId? firstUid, ImapFolder folder, CancellationToken cancellationToken)
	{
		string text = string.Format(Resources.LogStrings.FetchFormat(), firstUid.Value, Resources.LogStrings.FetchUpperBound(), folder.FullName);
		AppLog.LogInfo(text);
		// FolderOpened is raised before the fetch starts.
		OnFolderOpened(folder);
		AppLog.LogDebug(Resources.LogStrings.FetchStarted());
		// Only envelopes and UIDs are fetched here; bodies are downloaded later, one message at a
		// time. The range runs from firstUid to the highest UID, and firstUid.Value throws if the
		// caller passes null.
		IEnumerable<MessageSummary> summaries = folder.Fetch(new UniqueIdRange(firstUid.Value, UniqueId.MaxValue), MessageSummaryItems.Envelope | MessageSummaryItems.UniqueId, cancellationToken).Cast<MessageSummary>();
		AppLog.LogDebug(Resources.LogStrings.FetchFinished());
		return summaries.ToList();
	}

	public void OnFolderOpened(ImapFolder folder)
	{
		// Copying the delegate first keeps a handler removed between the null check and the call
		// from causing a NullReferenceException.
		EventHandler eventHandler = this.FolderOpened;
		if (eventHandler != null)
		{
			eventHandler(this, new EventArgs());
		}
	}

	public UniqueId? SelectFolder(ImapFolder folder)
	{
		currentFolder = folder;
		// Sets the shared currentFolder and folderId that FilterNewMessages reads afterwards.
		folderId = archive.GetFolderId(accountId, currentFolder.FullName);
		ulong? lastUid = archive.GetLastUid(folderId);
		// The stored ulong UID is narrowed to the 32-bit value that UniqueId takes.
		uint? num = lastUid.HasValue ? new uint?((uint)lastUid.Value) : null;
		if (!num.HasValue)
		{
			return null;
		}
		return new UniqueId(num.Value);
	}

	private IList<UniqueId> FilterNewMessages(IList<MessageSummary> summaries)
	{
		string text = string.Format(Resources.LogStrings.SummariesFormat(), summaries.Count);
		AppLog.LogInfo(text);
		IEnumerable<Tuple<MessageSummary, int>> knownMessages;
		IList<UniqueId> list = SplitKnownMessages(accountId, summaries, out knownMessages);
		// For each message already in the archive, the server's UID is saved for this folder only
		// when the archive holds none for it yet.
		foreach (Tuple<MessageSummary, int> item in knownMessages)
		{
			try
			{
				ulong? nextUid = archive.GetMessageUid(item.Item2, folderId);
				if (!nextUid.HasValue)
				{
					archive.AddMessageUid(item.Item2, folderId, item.Item1.UniqueId.Id);
				}
			}
			catch (Exception ex)
			{
				text = string.Format(Resources.LogStrings.UidUpdateFailedFormat(), ex.Message);
				AppLog.LogError(text);
				text = string.Format(Resources.LogStrings.UidUpdateDetailsFormat(), accountName, currentFolder, item.Item2, item.Item1.Envelope.MessageId);
				AppLog.LogError(text);
				// Any archive failure stops the folder after the account, folder, archive id and
				// Message-ID have been logged.
				throw;
			}
		}
		text = string.Format(Resources.LogStrings.NewUidsFormat(), list.Count());
		AppLog.LogInfo(text);
		// MessagesLoaded reports how many new messages this folder has, before any of them is
		// downloaded.
		OnMessagesLoaded(new Events.MessagesLoadedArgs(list.Count, currentFolder.FullName));
		return list;
	}

	private IList<UniqueId> SplitKnownMessages(int account, IEnumerable<MessageSummary> summaries, out IEnumerable<Tuple<MessageSummary, int>> knownMessages)
	{
		List<UniqueId> list = new List<UniqueId>();
		List<Tuple<MessageSummary, int>> known = new List<Tuple<MessageSummary, int>>();
		knownMessages = known;
		foreach (MessageSummary item in summaries)
		{
			UniqueId? uniqueId = item.UniqueId.IsValid ? item.UniqueId : default(UniqueId?);
			if (!uniqueId.HasValue)
			{
				AppLog.LogWarning(Resources.LogStrings.MissingUniqueId());
			}
			int messageId = 0;
			// The lookup is by envelope Message-ID within the whole account, not by UID, so the
			// same message already stored from another folder counts as known.
			bool found = archive.TryFindMessage(account, item.Envelope.MessageId, out messageId);
			if (!found)
			{
				list.Add(uniqueId.Value);
			}
			else
			{
				// Known messages are paired with the archive's message id for the UID update in
				// FilterNewMessages.
				known.Add(new Tuple<MessageSummary, int>(item, messageId));
			}
		}
		return list;
	}

	private void RaiseProgress(string name, int value)
	{
		if (this.Progress != null)
		{
			try
			{
				this.Progress(name, value);
			}
			catch (Exception ex)
			{
				string text = string.Format(Resources.LogStrings.ProgressHandlerFailedFormat(), ex.Message);
				AppLog.LogErrorException(text, ex);
				// Handler exceptions are rethrown and reach DownloadMessage, which logs them again
				// before SyncFolder drops them.
				throw;
			}
		}
	}

	public void OnMessagesLoaded(Events.MessagesLoadedArgs args)
	{
		EventHandler<Events.MessagesLoadedArgs> eventHandler = this.MessagesLoaded;
		if (eventHandler != null)
		{
			eventHandler(this, args);
		}
	}
}
