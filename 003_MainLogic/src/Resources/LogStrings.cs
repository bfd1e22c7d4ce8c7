/*
 * Keeps the back end's fixed texts together as static members. These are log and error messages,
 * number formats, file and folder names, OAuth endpoint addresses and request fragments, JSON
 * keys, and the SQLite statements with their parameter and column names. Most members return a
 * constant. The sign-in endpoint addresses are built at call time from the program's config file,
 * and AttachmentsFolderSuffix forwards to AttachmentStore. Members ending in Format hold
 * composite-format slots, so the number and order of their {n} slots must match the arguments a
 * caller passes.
 */
using System.Configuration;

namespace Resources
{
    /// <summary>
    /// The back end's texts: log messages, format strings, JSON keys, HTTP parameters, file names,
    /// and the archive's SQL statements with their parameter and column names.
    /// </summary>
    internal static class LogStrings
    {
        // Google's sign-in service by default; the app settings OAuthBaseUrl and OAuthApiBaseUrl
        // point it elsewhere (the sign-in stand-in for runs and tests). They are read from the
        // config file itself: under Mono a SOAP client can swap the configuration system that
        // ConfigurationManager.AppSettings reads (seen in the tests' app domain).
        private static string OAuthBase => Setting("OAuthBaseUrl", "https://accounts.google.com");
        /// <summary>
        /// Uses the same lookup as OAuthBase, with its own key and default. Nothing is cached: the
        /// config file is opened again each time an address is built.
        /// </summary>
        private static string OAuthApiBase => Setting("OAuthApiBaseUrl", "https://www.googleapis.com");
        /// <summary>
        /// A missing key gives null through ?., so the default is used. TrimEnd removes trailing
        /// slashes, so a setting ending in '/' joined with '/o/oauth2/token' still yields a single
        /// slash.
        /// </summary>
        private static string Setting(string key, string google) => (ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key]?.Value ?? google).TrimEnd('/');

        // Files, folders and settings
        internal static string ArchiveFileName => "Archive.db3";
        internal static string GmailImapHost => "imap.gmail.com";
        internal static string LogFolderName => "logs";
        internal static string LogFileName => "Backup.log";
        internal static string PatternLayout => "%date %level %message%newline";
        internal static string LocalSettingsPathFormat => "{0}";
        internal static string DestinationDirectoryMissing => "The destination directory does not exist.";
        internal static string LocalSettingsNotSupported => "Local file settings can't hold the archive.";
        /// <summary>
        /// Together with BackupFileExtension this reads '.backup.xml'.
        /// </summary>
        internal static string BackupFileInfix => ".backup";
        internal static string BackupFileExtension => ".xml";
        internal static string BackupFailed => "Could not back up the configuration.";
        internal static string LabelsResourceName() => "Labels";
        internal static string MessageOneKey() => "MessageOne";
        internal static string MessageTwoKey() => "MessageTwo";
        internal static string MessageThreeKey() => "MessageThree";
        internal static string MessageFourKey() => "MessageFour";
        internal static string MessageFiveKey() => "MessageFive";
        internal static string MessageSixKey() => "MessageSix";
        internal static string MessageSevenKey() => "MessageSeven";
        internal static string ObjectDisposedName() => "FileSourceBase";
        internal static string LoggerName() => "MainLogic";
        internal static string SettingsEncryptionPassword() => "Settings";
        /// <summary>
        /// Lowercase two-digit hex per byte: 10 gives '0a' and 255 gives 'ff'.
        /// </summary>
        internal static string HexByteFormat() => "x2";

        // Archive files
        internal static string MessageFileUidFormat() => "D10";
        internal static string MessageFileExtension() => ".eml";
        internal static string FreeSpaceReadError() => "Could not read the free space of the data drive.";
        /// <summary>
        /// Pads an index to three digits, so 7 gives '007'; 1000 stays '1000'.
        /// </summary>
        internal static string AttachmentIndexFormat() => "D3";
        internal static string AttachmentFileNamePrefix() => "attachment";
        internal static string UnsupportedEntityType() => "Unsupported entity type: ";
        internal static string HeadersFileExtension() => ".headers";
        /// <summary>
        /// This content-ID prefix includes the opening angle bracket; ContentIdPrefix below
        /// doesn't.
        /// </summary>
        internal static string ContentIdReferencePrefix() => "cid:<";
        internal static string ExportingMessageFormat() => "Exporting message {0}";
        /// <summary>
        /// Five slots, in order: folder id, folder name, size, Message-ID and UID.
        /// </summary>
        internal static string StoreMessageErrorFormat() => "Could not store the message: folder id {0}, folder {1}, size {2}, Message-ID {3}, UID {4}";
        internal static string RunRecordNotStored() => "The run record was not stored.";
        /// <summary>
        /// Forwards to AttachmentStore, so the suffix has one definition shared with that class.
        /// </summary>
        internal static string AttachmentsFolderSuffix() => AttachmentStore.AttachmentsSuffix;
        internal static string SqlCommentPrefix() => "--";
        internal static string SqlBatchSeparator() => "go";
        internal static string ContentIdPrefix() => "cid:";
        internal static string NotContentReference() => "The part is not a content reference.";
        /// <summary>
        /// Formats a counter as a suffix with a leading space: 2 gives ' (2)'.
        /// </summary>
        internal static string NameClashSuffixFormat() => " ({0})";
        internal static string FileAlreadyExists() => "A file with the same name already exists.";

        // Logging
        internal static string ConfigurationParameterName() => "p_configuration";
        internal static string AppenderConfigParameterName() => "p_appenderConfig";
        internal static string OnlyFileAppendersSupported() => "Only file appenders are supported.";
        internal static string ConnectedTo() => "Connected to ";
        /// <summary>
        /// These two prefixes mark a protocol log line as sent by the client or by the server.
        /// </summary>
        internal static string ClientLinePrefix() => "C: ";
        internal static string ServerLinePrefix() => "S: ";

        // IMAP
        internal static string Disconnecting() => "Disconnecting from the IMAP server.";
        internal static string DisconnectedFormat() => "Disconnected; connected: {0}";
        internal static string AppendingToFolder() => "Appending messages to a folder.";
        internal static string RemovingEarlierCopies() => "Removing earlier copies of the message.";
        internal static string MessageIdHeader() => "Message-ID";
        internal static string ExpungingPrefix() => "Expunging ";
        internal static string EarlierCopiesSuffix() => " earlier copies.";
        internal static string OpeningFolderPrefix() => "Opening folder ";
        internal static string FolderAccessPrefix() => " (";
        internal static string FolderAccessSuffix() => ")";
        internal static string FolderOpened() => "Folder opened.";
        internal static string OpenFolderErrorFormat() => "Could not open folder {0}";
        internal static string CancelledBeforeOpen() => "The backup was cancelled before a folder was opened.";
        internal static string CancelledBeforeFolderSync() => "The backup was cancelled before a folder was synchronised.";
        internal static string CloseFolderFailed() => "Could not close folder ";
        internal static string CancelledBeforeFetch() => "The backup was cancelled before the fetch.";
        internal static string CancelledInFolderPrefix() => "The backup was cancelled in folder ";
        internal static string CancelledInFolderSuffix() => ".";
        internal static string NewMessagesFormat() => "{0} new messages to download.";
        internal static string CancelledBeforeDownload() => "The backup was cancelled before a download.";
        internal static string MessageDownloaded() => "Downloaded message ";
        internal static string DownloadCancelled() => "Download cancelled: ";
        internal static string DownloadFailed() => "Could not download a message.";
        internal static string StoreFailedFormat() => "Could not store a message: {0} (index {1})";
        internal static string StoreFailedWithIdFormat() => "Could not store message {0} {1}";
        /// <summary>
        /// Three slots, with the third placed on its own line after '\n'.
        /// </summary>
        internal static string InnerExceptionFormat() => "Inner exception {0}: {1}\n{2}";
        internal static string MissingMessageId() => "The message has no Message-ID and is not stored.";
        internal static string MessageHeaders() => "Message headers:";
        /// <summary>
        /// With FetchUpperBound as the second argument this gives an IMAP UID range such as
        /// '101:*'. There, '*' stands for the largest UID in the folder, so the fetch runs to the
        /// end.
        /// </summary>
        internal static string FetchFormat() => "Fetching UIDs {0}:{1} in folder {2}";
        internal static string FetchUpperBound() => "*";
        internal static string FetchStarted() => "Fetch started.";
        internal static string FetchFinished() => "Fetch finished.";
        internal static string SummariesFormat() => "{0} message summaries.";
        internal static string UidUpdateFailedFormat() => "Could not record the UID: {0}";
        /// <summary>
        /// Four slots, in order: account, folder, message and Message-ID.
        /// </summary>
        internal static string UidUpdateDetailsFormat() => "Account {0}, folder {1}, message {2}, Message-ID {3}";
        internal static string NewUidsFormat() => "{0} messages are not archived yet.";
        internal static string MissingUniqueId() => "A message summary has no UID.";
        internal static string ProgressHandlerFailedFormat() => "A progress handler failed: {0}";
        internal static string AppendWithCheckStarted() => "Restoring into a folder that holds messages.";
        internal static string AppendingMessage() => "Restoring message ";
        internal static string AppendStarted() => "Restoring into an empty folder.";
        internal static string AppendingToEmpty() => "Restoring message ";
        internal static string ContentTypeHeader() => "Content-Type";

        // Sign-in
        internal static string MailScope() => "https://mail.google.com/";
        internal static string EmailScope() => "https://www.googleapis.com/auth/userinfo.email";
        internal static string ProfileScope() => "https://www.googleapis.com/auth/userinfo.profile";
        /// <summary>
        /// This address already carries a query string, so ScopeParameter, RedirectUriParameter and
        /// LoginHintParameter each begin with '&amp;'.
        /// </summary>
        internal static string AuthorizationUrl() => OAuthBase + "/o/oauth2/auth?response_type=code&client_id=YOUR_CLIENT_ID.apps.googleusercontent.com";
        internal static string UserInfoUrl() => OAuthApiBase + "/oauth2/v1/userinfo";
        /// <summary>
        /// The OAuth 2.0 out-of-band redirect value: instead of redirecting, the sign-in page shows
        /// the code for the user to copy.
        /// </summary>
        internal static string OutOfBandRedirectUri() => "urn:ietf:wg:oauth:2.0:oob";
        internal static string TokenUrl() => OAuthBase + "/o/oauth2/token";
        /// <summary>
        /// Ends with 'token=', so the token is appended directly.
        /// </summary>
        internal static string RevokeAddress() => OAuthBase + "/o/oauth2/revoke?token=";
        internal static string IdKey() => "id";
        internal static string EmailKey() => "email";
        internal static string NameKey() => "name";
        internal static string PictureKey() => "picture";
        internal static string HostedDomainKey() => "hd";
        internal static string VerifiedEmailKey() => "verified_email";
        internal static string ProfileUrlKey() => "link";
        /// <summary>
        /// Keys of the token response JSON; under OAuth 2.0, expires_in counts seconds.
        /// </summary>
        internal static string AccessTokenKey() => "access_token";
        internal static string TokenTypeKey() => "token_type";
        internal static string ExpiresInKey() => "expires_in";
        internal static string ScopeKey() => "scope";
        internal static string RefreshTokenKey() => "refresh_token";
        internal static string PostMethod() => "POST";
        internal static string RequestContentType() => "application/x-www-form-urlencoded";
        /// <summary>
        /// Only ClientIdPattern lacks a leading '&amp;', so it must open the form body. A refresh
        /// request then reads
        /// client_id=…&amp;client_secret=…&amp;refresh_token=…&amp;grant_type=refresh_token. Values
        /// are inserted as given, so any URL encoding must happen before formatting.
        /// </summary>
        internal static string ClientIdPattern() => "client_id={0}";
        internal static string ClientSecretPattern() => "&client_secret={0}";
        internal static string RefreshTokenPattern() => "&refresh_token={0}";
        internal static string RefreshGrantTypePattern() => "&grant_type=refresh_token";
        internal static string CodePattern() => "&code={0}";
        internal static string RedirectUriPattern() => "&redirect_uri={0}";
        internal static string AuthorizationGrantTypePattern() => "&grant_type=authorization_code";
        /// <summary>
        /// Starts with '?' because UserInfoUrl has no query string of its own.
        /// </summary>
        internal static string AccessTokenParameter() => "?access_token=";
        internal static string ScopeParameter() => "&scope=";
        /// <summary>
        /// Joins scopes into one parameter value, for example MailScope, then '%20', then
        /// EmailScope.
        /// </summary>
        internal static string ScopeSeparator() => "%20";
        internal static string RedirectUriParameter() => "&redirect_uri=";
        internal static string LoginHintParameter() => "&login_hint=";
        internal static string EmptyEmailMessage() => "The e-mail address can't be empty.";
        internal static string EmptyScopeListMessage() => "At least one scope is required.";
        internal static string InvalidTokenResponseMessage() => "The sign-in service refused the request: ";
        internal static string RevokeErrorMessage() => "Could not revoke the token.";

        // Upgrade tasks
        internal static string InitializeTaskTitle() => "Initialize";
        internal static string InitializeTaskDescription() => "Prepares the archive for the upgrade.";
        internal static string ProcessTaskTitle() => "Process";
        internal static string ProcessTaskDescription() => "Indexes the stored messages.";
        internal static string FinalizeTaskTitle() => "Finalize";
        internal static string FinalizeTaskDescription() => "Indexes the stored attachments.";
        internal static string CompleteTaskTitle() => "Complete";
        internal static string CompleteTaskDescription() => "Refreshes the archive statistics.";
        internal static string ProgressTaskTitle() => "Progress";
        internal static string ProgressTaskDescription() => "Shows the upgrade progress.";
        internal static string CheckingArchive() => "Checking the archive";
        internal static string UpdatingArchive() => "Updating the archive";
        internal static string SavingArchiveVersion() => "Saving the archive version";
        /// <summary>
        /// IF NOT EXISTS lets this step run again on an archive that already has the index. The
        /// column pair matches SelectMessageId, which filters on both columns.
        /// </summary>
        internal static string CreateMessageIdIndex() => "CREATE INDEX IF NOT EXISTS IX_Message_MessageId ON Message (folderId, messageId)";

        // Licence and support report
        internal static string Cr() => "Could not check the licence.";
        internal static string CS() => "Could not read the licensed e-mail address.";
        internal static string SupportReportFolderName() => "SupportReport";
        internal static string SupportReportZipName() => "report.zip";
        internal static string FileTooLarge() => "The file is too large.";
        internal static string UnexpectedEndOfFile() => "Unexpected end of file.";

        // Text helpers
        internal static string TwoDecimalsFormat() => "0.00";
        internal static string GigabytesSuffix() => " GB";
        internal static string MegabytesSuffix() => " MB";
        internal static string OneDecimalFormat() => "0.0";
        internal static string KilobytesSuffix() => " KB";
        internal static string WholeNumberFormat() => "0";
        internal static string BytesSuffix() => " bytes";
        /// <summary>
        /// Slot {1} is the character and {0} its position, so arguments are passed position first
        /// even though the text names the character first.
        /// </summary>
        internal static string UndecodableCharacterFormat() => "Character {1} at {0} can't be decoded in {2}";
        internal static string BadEscapeFormat() => "Bad escape at {0} in {1}";
        internal static string PercentSign() => "%";
        internal static string PasswordElement() => "Password";
        internal static string RefreshTokenElement() => "RefreshToken";
        internal static string PrivateKeyPasswordElement() => "PrivateKeyPassword";
        internal static string ClientIdElement() => "ClientId";
        internal static string PublicKeyFingerprintsElement() => "PublicKeyFingerprints";
        internal static string PrivateKeyFileElement() => "PrivateKeyFile";
        /// <summary>
        /// Formatted with an element name, such as Password, this gives a pattern that matches only
        /// the text between &lt;Password&gt; and &lt;/Password&gt;. The lookbehind and lookahead
        /// keep the tags out of the match, and an empty element matches the empty string.
        /// </summary>
        internal static string ElementTextPatternFormat() => "(?<=<{0}>)[^<]*(?=</{0}>)";
        internal static string MaskText() => "*****";

        // Archive database: parameter and column names
        internal static string FolderIdKey() => "folderId";
        internal static string MessageIdKey() => "messageId";
        internal static string SizeKey() => "size";
        internal static string FileKey() => "file";
        internal static string DestinationNameKey() => "destinationName";
        internal static string DestinationFolderIdKey() => "destinationFolderId";
        internal static string DestinationAccountKey() => "destinationAccount";
        internal static string DestinationFolderKey() => "destinationFolder";
        internal static string AccountIdKey() => "accountId";
        internal static string UidValueKey() => "uidValue";
        internal static string UidKey() => "uid";
        internal static string MailKey() => "mail";
        internal static string MailFolderKey() => "mailFolder";
        internal static string MailIdKey() => "mailId";
        internal static string ContentIdKey() => "contentId";
        internal static string StoragePathKey() => "storagePath";
        internal static string SenderKey() => "sender";
        internal static string FolderNameKey() => "folderName";
        internal static string LastSyncKey() => "lastSync";
        internal static string SynchronizedKey() => "synchronized";
        internal static string ModeKey() => "mode";
        internal static string StartDateKey() => "startDate";
        internal static string EndDateKey() => "endDate";
        internal static string StopReasonKey() => "stopReason";
        internal static string CountKey() => "count";
        internal static string BytesKey() => "bytes";
        internal static string RetriesKey() => "retries";
        internal static string DateKey() => "date";
        internal static string RowIdKey() => "rowId";
        internal static string VersionKey() => "version";

        // Archive database: statements
        internal static string SelectMailboxByName() => "SELECT id FROM Mailbox WHERE name = @name";
        internal static string InsertMailbox() => "INSERT INTO Mailbox (name) VALUES (@name)";
        /// <summary>
        /// The join shows that MessageUid.accountId holds a Folder id. The result is the message
        /// ids stored under one destination folder.
        /// </summary>
        internal static string SelectFolderMessageIds() => "SELECT u.mail FROM MessageUid u JOIN Folder f ON f.id = u.accountId WHERE f.destinationFolderId = @destinationAccount AND f.destinationName = @destinationFolder";
        internal static string SelectMessageId() => "SELECT id FROM Message WHERE messageId = @messageId AND folderId = @folderId";
        internal static string InsertMessage() => "INSERT INTO Message (folderId, messageId, size, file) VALUES (@folderId, @messageId, @size, @file)";
        internal static string SelectDestinationFolder() => "SELECT id FROM Folder WHERE destinationFolderId = @destinationFolderId AND destinationName = @destinationName";
        internal static string InsertFolder() => "INSERT INTO Folder (destinationFolderId, destinationName, sender) VALUES (@destinationFolderId, @destinationName, @sender)";
        internal static string InsertMessageUid() => "INSERT INTO MessageUid (mail, accountId, uid) VALUES (@mail, @accountId, @uid)";
        internal static string UpdateLastUid() => "UPDATE Folder SET lastUid = @uidValue WHERE id = @accountId";
        internal static string SelectLastUid() => "SELECT lastUid FROM Folder WHERE id = @accountId";
        internal static string SelectMessageUid() => "SELECT uid FROM MessageUid WHERE mail = @mail AND accountId = @accountId";
        internal static string InsertAttachment() => "INSERT INTO Attachment (mailId, mailFolder, file, size, contentId, storagePath) VALUES (@mailId, @mailFolder, @file, @size, @contentId, @storagePath)";
        /// <summary>
        /// last_insert_rowid() is per connection, so this must run on the connection that made the
        /// insert, before any other insert on it.
        /// </summary>
        internal static string SelectLastRowId() => "SELECT last_insert_rowid()";
        internal static string SelectAllMailboxes() => "SELECT id AS folderId, name FROM Mailbox ORDER BY name";
        internal static string SelectMailboxesLike() => "SELECT id AS folderId, name FROM Mailbox WHERE name LIKE @name ORDER BY name";
        internal static string SelectFolderChildren() => "SELECT id AS accountId, destinationName FROM Folder WHERE destinationFolderId = @folderId ORDER BY destinationName";
        internal static string SelectAttachments() => "SELECT file, size, contentId, storagePath FROM Attachment WHERE mailId = @mailId ORDER BY mailFolder";
        /// <summary>
        /// This is a fragment: it may be followed by WhereMailboxNameLike, and
        /// GroupByMailboxOrderByLastSync must always come last. The LEFT JOIN keeps mailboxes with
        /// no messages, for which count(m.id) gives 0 and total(m.size) gives 0.0.
        /// </summary>
        internal static string SelectMailboxTotals() => "SELECT b.name, b.lastSync, count(m.id) AS synchronized, total(m.size) AS size FROM Mailbox b LEFT JOIN Message m ON m.folderId = b.id";
        internal static string WhereMailboxNameLike() => " WHERE b.name LIKE @folderName";
        /// <summary>
        /// SQLite sorts NULL as the smallest value, so mailboxes with no lastSync come last in this
        /// descending order.
        /// </summary>
        internal static string GroupByMailboxOrderByLastSync() => " GROUP BY b.id ORDER BY b.lastSync DESC";
        /// <summary>
        /// This can match more than one row; the two messages below cover a count above one and a
        /// count of zero.
        /// </summary>
        internal static string UpdateMessageFile() => "UPDATE Message SET file = @file WHERE messageId = @messageId AND folderId = @folderId";
        internal static string MoreThanOneMessageUpdated() => "More than one message was updated.";
        internal static string MessageToUpdateNotFound() => "The message to update was not found.";
        internal static string SelectArchiveVersion() => "SELECT version FROM DbVersion";
        internal static string ReadArchiveVersionError() => "Could not read the archive version.";
        /// <summary>
        /// There is no WHERE clause, so every DbVersion row receives the version.
        /// ArchiveVersionRowsAffected reports how many rows changed.
        /// </summary>
        internal static string UpdateArchiveVersion() => "UPDATE DbVersion SET version = @version";
        internal static string ArchiveVersionRowsAffected() => "Updating the archive version changed {0} rows.";
        internal static string UpdateArchiveVersionError() => "Could not update the archive version.";
        internal static string SelectLastSync() => "SELECT lastSync FROM Mailbox WHERE name = @folderName";
        internal static string UpdateLastSync() => "UPDATE Mailbox SET lastSync = @lastSync WHERE name = @folderName";
        /// <summary>
        /// GROUP BY u.mail returns each message once even when it has several UIDs.
        /// SelectFolderItems below has no grouping and returns one row per UID row in the folder.
        /// </summary>
        internal static string SelectMailboxItems() => "SELECT u.mail AS mailId, m.date, m.size, m.file FROM MessageUid u JOIN Message m ON m.id = u.mail WHERE m.folderId = @folderId GROUP BY u.mail";
        internal static string SelectFolderItems() => "SELECT m.id AS rowId, m.date, m.size, m.file FROM MessageUid u JOIN Message m ON m.id = u.mail WHERE u.accountId = @accountId";
        /// <summary>
        /// stopReason is already set at insert; UpdateRun later overwrites it along with the end
        /// date, bytes and retries.
        /// </summary>
        internal static string InsertRun() => "INSERT INTO Run (folderId, mode, startDate, stopReason) VALUES (@folderId, @mode, @startDate, @stopReason)";
        internal static string UpdateRun() => "UPDATE Run SET endDate = @endDate, bytes = @bytes, retries = @retries, stopReason = @stopReason WHERE id = @count";
        internal static string RecordParameterName() => "record";
        internal static string SelectAllRecords() => "SELECT r.mode, b.name, r.startDate, r.endDate, r.bytes, r.retries, r.stopReason FROM Run r JOIN Mailbox b ON b.id = r.folderId ORDER BY r.id DESC";
        internal static string InsertMessageError() => "Could not store message: folder id {0}, Message-ID {1}, size {2}, file {3}";
        internal static string CreateDatabaseError() => "Could not create the archive database.";
    }
}
