/*
 * Keeps a SQLite catalogue for mail backups: mailboxes, destination folders, stored messages,
 * attachments, per-account UIDs, an archive version counter and run records. Each instance opens
 * one connection and builds a set of prepared commands in the constructor. The lookup and insert
 * methods reuse those commands by setting parameter values before each run, while less frequent
 * queries build a new command on each call. Every insert reads its new id through
 * GetLastInsertRowId, which must run on the same connection straight after that insert. The
 * get-or-insert methods look a row up first and insert only when it is missing. Dispose releases
 * the prepared commands and then the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using SelroNix.GoogleApps.GMailBackup.MainLogic.DataEngine.DataItems;

/// <summary>
/// Clase para acceder a la base de datos sqlite que contiene los datos necesarios para realizar las copias de seguridad
/// </summary>
public class BackupDatabase : IMailSink, IDisposable
{
	#region Statement

	/// <summary>
	/// Supplies the connection string opened in the constructor and the data folder under which
	/// InsertMailbox creates one directory per mailbox.
	/// </summary>
	private readonly DataEngineConfiguration configuration;
	/// <summary>
	/// Opened once in the constructor and shared by every command this class creates, prepared or
	/// temporary, until Dispose.
	/// </summary>
	private readonly SQLiteConnection connection;
	/// <summary>
	/// Each of these prepared commands has its query text and parameters fixed in the constructor.
	/// Callers only assign values and execute, so one command object serves every call and keeps
	/// the values set by the previous caller until they are overwritten.
	/// </summary>
	private readonly SQLiteCommand statementGetFolderByName;
	private readonly SQLiteCommand statementInsertMailbox;
	private readonly SQLiteCommand statementFolderMessageIds;
	private readonly SQLiteCommand statementContainsId;
	private readonly SQLiteCommand statementInsertMessage;
	private readonly SQLiteCommand statementGetFolder;
	private readonly SQLiteCommand statementInsertFolder;
	private readonly SQLiteCommand statementInsertDestinationUid;
	private readonly SQLiteCommand statementRowId;
	private readonly SQLiteCommand statementUpdateUid;
	private readonly SQLiteCommand statementMaxUid;
	private readonly SQLiteCommand statementMessageUid;
	private readonly SQLiteCommand statementInsertAttachment;

	#endregion

	#region BD Create file

	/// <summary>
	/// construye una cadena de conexión a una base de datos sqllite
	/// </summary>
	/// <param name="dataSource">cadena de conexión interna</param>
	/// <returns>string</returns>
	public static string BuildConnectionString(string dataSource)
	{
		//http://www.connectionstrings.com/sqlite/
		var connectionStringBuilder = new SQLiteConnectionStringBuilder
		                              	{
		                              		DataSource = dataSource,
		                              		DateTimeFormat = SQLiteDateFormats.ISO8601,
		                              		FailIfMissing = false,
		                              		Pooling = true,
		                              		SyncMode = SynchronizationModes.Normal,
		                              		UseUTF16Encoding = false,
											CacheSize = 2000,
											ForeignKeys = true
		                              	};
		// With ForeignKeys on, SQLite enforces foreign keys on connections that use this string,
		// so an insert that references a row that doesn't exist can fail. With FailIfMissing off,
		// opening a path that doesn't exist does not raise an error.
		return connectionStringBuilder.ToString();
	}
	#endregion 
	/**********************************************************************/
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="cfg"></param>
	public BackupDatabase(DataEngineConfiguration cfg)
	{
		configuration = cfg;
		// The connection is opened here, before any command is built, and stays open for the life
		// of the instance.
		connection = new SQLiteConnection(configuration.ConnectionString);
		connection.Open();
		statementGetFolderByName = connection.CreateCommand();
		statementGetFolderByName.CommandText = Resources.LogStrings.SelectMailboxByName();
		statementGetFolderByName.CommandType = CommandType.Text;
		statementGetFolderByName.Prepare();

		// The parameter names given here must match the placeholders in the resource query text.
		// Lookups further down find these parameters by name, except GetOrInsertMailbox, which uses position
		// 0.
		var statementFolderParameter = statementGetFolderByName.Parameters.Add(Resources.LogStrings.NameKey(), DbType.String);
		statementFolderParameter.Direction = ParameterDirection.Input;

		// This command has one name parameter. InsertMailbox sets it by position 0 and then reads
		// the new id through GetLastInsertRowId.
		statementInsertMailbox = connection.CreateCommand();
		statementInsertMailbox.CommandText = Resources.LogStrings.InsertMailbox();
		statementInsertMailbox.CommandType = CommandType.Text;
		statementInsertMailbox.Parameters.Add(Resources.LogStrings.NameKey(), DbType.String).Direction = ParameterDirection.Input;
		statementInsertMailbox.Prepare();

		// ListIds uses this command and reads only the first column of each row, as a long.
		statementFolderMessageIds = connection.CreateCommand();
		statementFolderMessageIds.CommandText = Resources.LogStrings.SelectFolderMessageIds();
		statementFolderMessageIds.CommandType = CommandType.Text;
		statementFolderMessageIds.Parameters.Add(Resources.LogStrings.DestinationAccountKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementFolderMessageIds.Parameters.Add(Resources.LogStrings.DestinationFolderKey(), DbType.String).Direction = ParameterDirection.Input;
		statementFolderMessageIds.Prepare();

		// TryLocate uses this command. It returns one value when the given message id is stored
		// under the given folder id, and no row otherwise.
		statementContainsId = connection.CreateCommand();
		statementContainsId.CommandText = Resources.LogStrings.SelectMessageId();
		statementContainsId.CommandType = CommandType.Text;
		statementContainsId.Parameters.Add(Resources.LogStrings.MessageIdKey(), DbType.String).Direction = ParameterDirection.Input;
		statementContainsId.Parameters.Add(Resources.LogStrings.FolderIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementContainsId.Prepare();

		// InsertMessage sets these four parameters by name, so the order in which they are added
		// here does not have to match the order in which it assigns them.
		statementInsertMessage = connection.CreateCommand();
		statementInsertMessage.CommandType = CommandType.Text;
		statementInsertMessage.CommandText = Resources.LogStrings.InsertMessage();
		statementInsertMessage.Parameters.Add(Resources.LogStrings.FolderIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementInsertMessage.Parameters.Add(Resources.LogStrings.MessageIdKey(), DbType.String).Direction = ParameterDirection.Input;
		statementInsertMessage.Parameters.Add(Resources.LogStrings.SizeKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementInsertMessage.Parameters.Add(Resources.LogStrings.FileKey(), DbType.String).Direction = ParameterDirection.Input;
		statementInsertMessage.Prepare();

		// This lookup and the insert below work as a pair for GetOrInsertFolder: it tries the
		// lookup with a folder id and a name, and on a miss InsertAndReturnIndex inserts the same
		// two values.
		statementGetFolder = connection.CreateCommand();
		statementGetFolder.CommandType = CommandType.Text;
		statementGetFolder.CommandText = Resources.LogStrings.SelectDestinationFolder();
		statementGetFolder.Parameters.Add(Resources.LogStrings.DestinationFolderIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementGetFolder.Parameters.Add(Resources.LogStrings.DestinationNameKey(), DbType.String).Direction = ParameterDirection.Input;
		statementGetFolder.Prepare();

		statementInsertFolder = connection.CreateCommand();
		statementInsertFolder.CommandType = CommandType.Text;
		statementInsertFolder.CommandText = Resources.LogStrings.InsertFolder();
		statementInsertFolder.Parameters.Add(Resources.LogStrings.DestinationFolderIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementInsertFolder.Parameters.Add(Resources.LogStrings.DestinationNameKey(), DbType.String).Direction = ParameterDirection.Input;
		statementInsertFolder.Parameters.Add(Resources.LogStrings.SenderKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementInsertFolder.Prepare();

		// InsertMessageUid links a stored mail to an account's UID. The UID is bound as a 64-bit
		// integer.
		statementInsertDestinationUid = connection.CreateCommand();
		statementInsertDestinationUid.CommandType = CommandType.Text;
		statementInsertDestinationUid.CommandText = Resources.LogStrings.InsertMessageUid();
		statementInsertDestinationUid.Parameters.Add(Resources.LogStrings.MailKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementInsertDestinationUid.Parameters.Add(Resources.LogStrings.AccountIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementInsertDestinationUid.Parameters.Add(Resources.LogStrings.UidKey(), DbType.Int64).Direction = ParameterDirection.Input;
		statementInsertDestinationUid.Prepare();

		// SetUid uses this command to record the last UID for an account.
		statementUpdateUid = connection.CreateCommand();
		statementUpdateUid.CommandText = Resources.LogStrings.UpdateLastUid();
		statementUpdateUid.Parameters.Add(Resources.LogStrings.UidValueKey(), DbType.Int64).Direction = ParameterDirection.Input;
		statementUpdateUid.Parameters.Add(Resources.LogStrings.AccountIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementUpdateUid.Prepare();

		// GetLastUid uses this command. It treats DBNull from this query as meaning no UID is
		// stored for the account.
		statementMaxUid = connection.CreateCommand();
		statementMaxUid.CommandType = CommandType.Text;
		statementMaxUid.CommandText = Resources.LogStrings.SelectLastUid();
		statementMaxUid.Parameters.Add(Resources.LogStrings.AccountIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementMaxUid.Prepare();

		statementMessageUid = connection.CreateCommand();
		statementMessageUid.CommandType = CommandType.Text;
		statementMessageUid.CommandText = Resources.LogStrings.SelectMessageUid();
		// Here the MailKey and AccountIdKey parameters take the values GetMessageUid passes as
		// destination and folderId. The names must match those in the query text.
		statementMessageUid.Parameters.Add(Resources.LogStrings.MailKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementMessageUid.Parameters.Add(Resources.LogStrings.AccountIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementMessageUid.Prepare();

		// InsertAttachment sets all six parameters by name. One row describes one attachment of
		// one stored mail.
		statementInsertAttachment = connection.CreateCommand();
		statementInsertAttachment.CommandType = CommandType.Text;
		statementInsertAttachment.CommandText = Resources.LogStrings.InsertAttachment();
		statementInsertAttachment.Parameters.Add(Resources.LogStrings.MailFolderKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementInsertAttachment.Parameters.Add(Resources.LogStrings.MailIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementInsertAttachment.Parameters.Add(Resources.LogStrings.FileKey(), DbType.String).Direction = ParameterDirection.Input;
		statementInsertAttachment.Parameters.Add(Resources.LogStrings.SizeKey(), DbType.Int32).Direction = ParameterDirection.Input;
		statementInsertAttachment.Parameters.Add(Resources.LogStrings.ContentIdKey(), DbType.String).Direction = ParameterDirection.Input;
		statementInsertAttachment.Parameters.Add(Resources.LogStrings.StoragePathKey(), DbType.String).Direction = ParameterDirection.Input;
		statementInsertAttachment.Prepare();

		// This command takes no parameters. It runs straight after each insert so that it reports
		// that insert's row id, so no other insert may run on the connection in between.
		statementRowId = connection.CreateCommand();
		statementRowId.CommandText = Resources.LogStrings.SelectLastRowId();
		statementRowId.CommandType = CommandType.Text;
		statementRowId.Prepare();

	}  /**********************************************************************/
	/// <summary>
	/// Obtiene los identificadores que coinciden con una cuenta y una carpeta de destino
	/// </summary>
	/// <param name="destination"></param>
	/// <param name="destFolder"></param>
	/// <returns></returns>
	public IList<long> ListIds(int destination, string destFolder)
	{
		// Both values are written onto the shared prepared command, which replaces whatever an
		// earlier call left there.
		statementFolderMessageIds.Parameters[Resources.LogStrings.DestinationAccountKey()].Value = destination;
		statementFolderMessageIds.Parameters[Resources.LogStrings.DestinationFolderKey()].Value = destFolder;

		var result = new List<long>();
		// The using block disposes the reader even if a cast inside the loop throws. When nothing
		// matches, the method returns an empty list.
		using(SQLiteDataReader reader = statementFolderMessageIds.ExecuteReader())
		while (reader.Read())
			result.Add((long)reader[0]);
		return result;
	}  /**********************************************************************/
	/// <summary>
	/// Comprueba si un elemento determinado esta presente en la base de datos
	/// </summary>
	/// <param name="destination"></param>
	/// <param name="id"></param>
	/// <param name="idDestination"></param>
	/// <returns></returns>
	public bool TryLocate(int destination, string id, out int idDestination)
	{
		//Cacheamos el statement porque estamos todo el rato preguntando
		//si un elemento está ya cacheado.
		statementContainsId.Parameters[Resources.LogStrings.MessageIdKey()].Value = id;
		// The parameter named FolderIdKey takes the value of the destination argument.
		statementContainsId.Parameters[Resources.LogStrings.FolderIdKey()].Value = destination;
		// ExecuteScalar returns null when the query yields no row, so a null here means the
		// message is not stored.
		object val = statementContainsId.ExecuteScalar();
		var res = val != null;
		// The value arrives boxed as a long, so it is unboxed to long before it is narrowed to
		// int. For example, a stored 42 gives idDestination 42 and a result of true, and a miss
		// gives -1 and false.
		idDestination = res ? (int) (long) val : -1;
		return res;
	}  /**********************************************************************/
	/// <summary>
	/// Obtiene el uid maximo en destino
	/// </summary>
	/// <param name="destination"></param>
	/// <returns></returns>
	public ulong? GetLastUid(int destination)
	{
		statementMaxUid.Parameters[Resources.LogStrings.AccountIdKey()].Value = destination;
		var val = statementMaxUid.ExecuteScalar();
		// The boxed long is unboxed before the cast to ulong. For example, 1500 comes back as
		// 1500, and DBNull comes back as null.
		return val == DBNull.Value ? null : new ulong?((ulong) (long) val);
	}  /**********************************************************************/
	/// <summary>
	/// Obtiene el uid maximo en destino para una carpeta concreta
	/// </summary>
	/// <param name="destination"></param>
	/// <param name="folderId"></param>
	/// <returns></returns>
	public ulong? GetMessageUid(int destination, int folderId)
	{
		statementMessageUid.Parameters[Resources.LogStrings.MailKey()].Value = destination;
		statementMessageUid.Parameters[Resources.LogStrings.AccountIdKey()].Value = folderId;
		var val = statementMessageUid.ExecuteScalar();
		// ExecuteScalar reports a missing row as null, and that maps to a null result. Otherwise
		// the boxed long is converted to ulong.
		return (val == null) ? null : new ulong?((ulong)(long)val);
	}  /**********************************************************************/
	/// <summary>
	/// Obtiene las carpetas
	/// </summary>
	/// <param name="folderFilter"></param>
	/// <returns></returns>
	public IList<SyncMarker> ListLabelItems(string folderFilter)
	{
		// A null or empty filter leaves out the name fragment, so every mailbox is listed. The
		// filter parameter is still added and bound either way.
		var isFFempty = String.IsNullOrEmpty(folderFilter);
		var markers = new List<SyncMarker>();
		SQLiteCommand command = connection.CreateCommand();
		command.CommandType = CommandType.Text;
		// The query text is built from three resource fragments in order: the totals select, the
		// optional name filter, then the grouping and ordering.
		command.CommandText = Resources.LogStrings.SelectMailboxTotals() + ((isFFempty) ? String.Empty : Resources.LogStrings.WhereMailboxNameLike()) + Resources.LogStrings.GroupByMailboxOrderByLastSync();

		SQLiteParameter param1 = command.Parameters.Add(Resources.LogStrings.FolderNameKey(), DbType.String);
		param1.Direction = ParameterDirection.Input;
		param1.Value = folderFilter;
	 
		SQLiteDataReader reader = command.ExecuteReader();
		while (reader.Read())
		{
			// The aggregate columns can be DBNull for a mailbox that has no messages. Count then
			// becomes 0, size becomes 0.0 and last sync becomes null.
			var lastSync = reader[Resources.LogStrings.LastSyncKey()];
			var synchronized = reader[Resources.LogStrings.SynchronizedKey()];
			var size = reader[Resources.LogStrings.SizeKey()];
			// Size is read as a double and passed through Convert.ToInt64, which rounds to the
			// nearest integer and sends halves to the even one. For example, 1536.0 becomes 1536
			// and 2.5 becomes 2.
			var elementAux = new SyncMarker
			                 	{
			                 		Key = (string) reader[Resources.LogStrings.NameKey()],
			                 		MessageCount = (synchronized is DBNull) ? 0 : (int) (long) synchronized,
			                 		TotalSize = Convert.ToInt64((double) ((size is DBNull) ? ((object) 0.0) : size)),
			                 		LastSync = (lastSync is DBNull) ? null : (DateTime?) lastSync
			                 	};
			markers.Add(elementAux);
		}
		// The reader is closed before the command that produced it is disposed.
		reader.Close();
		command.Dispose();
		return markers;
	}  /**********************************************************************/
	/// <summary>
	/// Actualiza las carpetas
	/// </summary>
	/// <param name="nameFolder"></param>
	/// <param name="nameFolderDest"></param>
	/// <param name="destFolder"></param>
	public void UpdateMessageFile(string nameFolder, string nameFolderDest, string destFolder)
	{
		// GetOrInsertMailbox inserts the mailbox, and creates its data directory, when the name is not yet
		// stored. So renaming an unknown name first adds it.
		var folderDest = GetOrInsertMailbox(nameFolder);
		var command = connection.CreateCommand();
		command.CommandType = CommandType.Text;
		command.CommandText = Resources.LogStrings.UpdateMessageFile();
		command.Parameters.Add(Resources.LogStrings.FileKey(), DbType.String).Direction = ParameterDirection.Input;
		command.Parameters.Add(Resources.LogStrings.MessageIdKey(), DbType.String).Direction = ParameterDirection.Input;
		command.Parameters.Add(Resources.LogStrings.FolderIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
		// destFolder becomes the new file value, and nameFolderDest picks the message by its
		// message id inside that mailbox.
		command.Parameters[Resources.LogStrings.FileKey()].Value = destFolder;
		command.Parameters[Resources.LogStrings.MessageIdKey()].Value = nameFolderDest;
		command.Parameters[Resources.LogStrings.FolderIdKey()].Value = folderDest;
		// Exactly one row must change. Zero rows or more than one row raise
		// InvalidOperationException, but the update has already run by then, and this method opens
		// no transaction, so the throw does not undo the change.
		int result = command.ExecuteNonQuery();
		if (result > 1)
			throw new InvalidOperationException(Resources.LogStrings.MoreThanOneMessageUpdated());

		if (result == 0)
			throw new InvalidOperationException(Resources.LogStrings.MessageToUpdateNotFound());
	}
	/**********************************************************************/
	/// <summary>
	/// Obtiene una carpeta de destino o la inserta si no existe
	/// </summary>
	/// <param name="destFolder"></param>
	/// <param name="folder"></param>
	/// <returns></returns>
	public int GetOrInsertFolder(int destFolder, string folder)
	{
		statementGetFolder.Parameters[Resources.LogStrings.DestinationFolderIdKey()].Value = destFolder;
		statementGetFolder.Parameters[Resources.LogStrings.DestinationNameKey()].Value = folder;
		object res = statementGetFolder.ExecuteScalar();
		// For example, a lookup that finds 7 returns 7. A miss inserts the folder and returns the
		// new row id.
		int result = res != null ? (int) (long) res : InsertAndReturnIndex(destFolder, folder);
		return result;
	}  /**********************************************************************/
	/// <summary>
	/// Obtiene el max Dfolder
	/// </summary>
	/// <returns></returns>
	public int GetVersion()
	{
		var command = connection.CreateCommand();
		command.CommandType = CommandType.Text;
		command.CommandText = Resources.LogStrings.SelectArchiveVersion();
		int res;

		try
		{
			// The result is unboxed straight to int. Any failure, such as a null result or a value
			// boxed as another type, is logged and then rethrown unchanged.
			var result = command.ExecuteScalar();
			res = (int)result;
		}
		catch (Exception e)
		{
			AppLog.LogErrorException(Resources.LogStrings.ReadArchiveVersionError(), e);
			throw;
		}
		return res;
	} /**********************************************************************/
	/// <summary>
	/// Incrementa el max Dfolder y devuelve el nuevo valor
	/// </summary>
	/// <returns></returns>
	public int IncrementVersion()
	{
		var command = connection.CreateCommand();
		command.CommandType = CommandType.Text;
		command.CommandText = Resources.LogStrings.UpdateArchiveVersion();
		SQLiteParameter param1 = command.Parameters.Add(Resources.LogStrings.VersionKey(), DbType.Int32);
		// The counter is read first and then written as one more. For example, a stored version of
		// 3 writes 4 and returns 4.
		var val = GetVersion();
		var actualVal = val + 1;
		param1.Value = actualVal;
		try
		{
			var result = command.ExecuteNonQuery();
			// A row count other than one is only logged, and the new value is still returned.
			if (result != 1)
				AppLog.LogError(string.Format(Resources.LogStrings.ArchiveVersionRowsAffected(), result));
		}
		catch (Exception e)
		{
			AppLog.LogErrorException(Resources.LogStrings.UpdateArchiveVersionError(), e);
			throw;
		}
		
		return actualVal;
	}/**********************************************************************/
	/// <summary>
	/// Ejecuta una sentencia y devuelve su resultado
	/// </summary>
	/// <param name="statement"></param>
	/// <returns></returns>
	public int ExecuteStatement(string statement)
	{
		// A new runner is built on the shared connection for each call. The return value is
		// whatever that runner reports.
		var runner = new SqliteStatementRunner(connection);
		return runner.ExecuteStatement(statement);
	}/**********************************************************************/
	/// <summary>
	/// Obtiene la fecha de la última sincronización de una carpeta
	/// </summary>
	/// <param name="folderName"></param>
	/// <returns></returns>
	public DateTime? GetTimestamp(string folderName)
	{
		var command = connection.CreateCommand();
		command.CommandType = CommandType.Text;
		command.CommandText = Resources.LogStrings.SelectLastSync();
		SQLiteParameter param1 = command.Parameters.Add(Resources.LogStrings.FolderNameKey(), DbType.String);
		param1.Direction = ParameterDirection.Input;
		param1.Value = folderName;
		// DBNull returns null. When there is no row, ExecuteScalar gives null, which fails the
		// DBNull test but still unboxes to a null DateTime?, so both cases return null.
		var val = command.ExecuteScalar();
		if (val is DBNull)
			return null;
		return (DateTime?) val;
	}/**********************************************************************/
	/// <summary>
	/// Marca una carpeta con la fecha actual
	/// </summary>
	/// <param name="folderName"></param>
	public void MarkSynchronized(string folderName)
	{
		var command = connection.CreateCommand();
		command.CommandType = CommandType.Text;
		command.CommandText = Resources.LogStrings.UpdateLastSync();
		SQLiteParameter param1 = command.Parameters.Add(Resources.LogStrings.FolderNameKey(), DbType.String);
		param1.Direction = ParameterDirection.Input;
		param1.Value = folderName;
		SQLiteParameter param2 = command.Parameters.Add(Resources.LogStrings.LastSyncKey(), DbType.DateTime);
		param2.Direction = ParameterDirection.Input;
		// DateTime.Now is local time, not UTC. GetTimestamp and ListLabelItems read this value
		// back.
		param2.Value = DateTime.Now;
		command.ExecuteNonQuery();
	}/**********************************************************************/
	/// <summary>
	/// Obtiene los elementos almacenados de una carpeta
	/// </summary>
	/// <param name="node"></param>
	/// <returns></returns>
	public IList<StoredItem> ListStoredItems(FolderNode node)
	{
		var items = new List<StoredItem>();
		// A mailbox node is queried by folder id and any other folder node by account id. Both use
		// node.Level as the key.
		if (node is MailboxNode)
		{
			var command = connection.CreateCommand();
			command.CommandType = CommandType.Text;
			command.CommandText = Resources.LogStrings.SelectMailboxItems();
			command.Parameters.Add(Resources.LogStrings.FolderIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
			command.Parameters[Resources.LogStrings.FolderIdKey()].Value = node.Level;
			SQLiteDataReader reader = command.ExecuteReader();
			while (reader.Read())
			{
				var item = new StoredItem
				           	{
				           		Uid = (int) reader[Resources.LogStrings.MailIdKey()],
				           		Timestamp = (DateTime) reader[Resources.LogStrings.DateKey()],
				           		Size = (int) reader[Resources.LogStrings.SizeKey()],
				           		FilePath = (string) reader[Resources.LogStrings.FileKey()]
				           	};
				items.Add(item);
			}
			// The reader is closed before the mailbox items return, so the folder query below
			// never runs for a mailbox node.
			reader.Close();
			return items;
		}
		var folderCommand = connection.CreateCommand();
		folderCommand.CommandType = CommandType.Text;
		folderCommand.CommandText = Resources.LogStrings.SelectFolderItems();
		folderCommand.Parameters.Add(Resources.LogStrings.AccountIdKey(), DbType.Int32).Direction = ParameterDirection.Input;
		folderCommand.Parameters[Resources.LogStrings.AccountIdKey()].Value = node.Level;
		SQLiteDataReader folderReader = folderCommand.ExecuteReader();
		while (folderReader.Read())
		{
			var item = new StoredItem
			           	{
			           		Uid = (int) (long) folderReader[Resources.LogStrings.RowIdKey()],
			           		Timestamp = (DateTime) folderReader[Resources.LogStrings.DateKey()],
			           		Size = (int) folderReader[Resources.LogStrings.SizeKey()],
			           		FilePath = (string) folderReader[Resources.LogStrings.FileKey()]
			           	};
			items.Add(item);
		}
		folderReader.Close();
		return items;
	}/**********************************************************************/
	/// <summary>
	/// Ejecuta un script sql sobre la conexión
	/// </summary>
	/// <param name="script"></param>
	public void RunScript(string script)
	{
		// This calls the string overload of ExecuteSqlCommandFromFile on the shared connection.
		ExecuteSqlCommandFromFile(connection, script);
	}  /**********************************************************************/
	/// <summary>
	/// 
	/// </summary>
	public void Dispose()
	{
		// Each prepared command is disposed before the connection, so the commands are released
		// while the connection they were prepared on still exists.
		foreach (SQLiteCommand statement in new[] { statementGetFolderByName, statementInsertMailbox, statementFolderMessageIds, statementContainsId, statementInsertMessage, statementGetFolder, statementInsertFolder, statementInsertDestinationUid, statementRowId, statementUpdateUid, statementMaxUid, statementMessageUid, statementInsertAttachment })
			statement.Dispose();
		connection.Dispose();
	}  /**********************************************************************/

	/// <summary>
	/// Crea la bd sqlite en base a un nombre de fichero
	/// </summary>
	/// <param name="configuration"></param>
	/// <param name="fileName"></param>
	public static void CreateDatabase(DataEngineConfiguration configuration, string fileName)
	{
		try
		{
			// The schema goes to whichever database configuration.ConnectionString points at, not
			// to fileName directly. The two must name the same file, or the file created here
			// stays empty.
			SQLiteConnection.CreateFile(fileName);
			using (SQLiteConnection connection = new SQLiteConnection(configuration.ConnectionString))
			{
				connection.Open();
				// Labels.CreateSchemaScript goes through the string overload. A failure is logged
				// and then rethrown as it is by the catch below.
				ExecuteSqlCommandFromFile(connection, Labels.CreateSchemaScript);
			}
		}
		catch(Exception e)
		{
			AppLog.LogErrorException(Resources.LogStrings.CreateDatabaseError(), e);
		    throw;
		}
	}  /**********************************************************************/
	/// <summary>
	/// sqlcommand para recursos
	/// </summary>
	/// <param name="resourceName">recurso</param>
	/// <param name="connection">synchconnection</param>
	public static void RunEmbeddedScript(string resourceName, SQLiteConnection connection)
	{
		Assembly assembly = Assembly.GetExecutingAssembly();
		// GetManifestResourceStream returns null when no resource has that name, and that null is
		// passed on to the runner. The using block disposes the stream after the script has run.
		using (Stream stream = assembly.GetManifestResourceStream(resourceName))
			ExecuteSqlCommandFromFile(connection, stream);
	}  /**********************************************************************/
	/// <summary>
	/// Ejecuta un comando SQL a partir de un stream a partir de la conexión 
	/// SQLliteConnection, con el tiempo de espera por defecto de la misma.
	/// </summary>
	/// <param name="connection"></param>
	/// <param name="stream"></param>
	private static void ExecuteSqlCommandFromFile(SQLiteConnection connection, Stream stream)
	{
		// This overload and the one below differ only in feeding the runner a stream or a string.
		var command = new SqliteStatementRunner(connection);
		command.RunScriptStream(stream);
	}  /**********************************************************************/
	/// <summary>
	/// sql
	/// </summary>
	/// <param name="connection">connection</param>
	/// <param name="script">script</param>
	private static void ExecuteSqlCommandFromFile(SQLiteConnection connection, string script)
	{
		var command = new SqliteStatementRunner(connection);
		command.RunScript(script);
	}  /**********************************************************************/
	public int GetOrInsertMailbox(string name)
	{
		// Position 0 is the single name parameter added to this command in the constructor.
		statementGetFolderByName.Parameters[0].Value = name;

		var result = statementGetFolderByName.ExecuteScalar();
		// The id comes back as a boxed long. A miss calls InsertMailbox, which also creates the
		// mailbox directory before it inserts.
		var res = result != null ? (int) (long) result : InsertMailbox(name);
		return res;
	}  /**********************************************************************/
	private int GetLastInsertRowId()
	{
		// If the query yields no row the result stays -1. Otherwise the first column of the last
		// row read is returned as an Int32.
		var rowid = -1;
		using (SQLiteDataReader reader = statementRowId.ExecuteReader())
		{
		    while (reader.Read()) 
                rowid = reader.GetInt32(0);
		}
	    return rowid;
	}  /**********************************************************************/
	private int InsertMailbox(string name)
	{
		// The directory is created before the row is inserted, so a failed insert can leave a
		// directory that has no row.
		var folder = Path.Combine(configuration.DataFolder, name);
		if (!Directory.Exists(folder))
			Directory.CreateDirectory(folder);
		
		statementInsertMailbox.Parameters[0].Value = name;

		statementInsertMailbox.ExecuteNonQuery();
		// This must run right after the insert on the same connection, or it could report another
		// statement's row id.
		var val = GetLastInsertRowId();
		return val;
	}  /**********************************************************************/
	public int InsertMessage(int folderId, int size, string messageId, string fileName)
	{
		statementInsertMessage.Parameters[Resources.LogStrings.FolderIdKey()].Value = folderId;
		statementInsertMessage.Parameters[Resources.LogStrings.MessageIdKey()].Value = messageId;
		statementInsertMessage.Parameters[Resources.LogStrings.SizeKey()].Value = size;
		statementInsertMessage.Parameters[Resources.LogStrings.FileKey()].Value = fileName;
		int val;
		try
		{
			// A failed insert is wrapped in InvalidOperationException whose message carries
			// folder, message id, size and file, with the original exception kept as the inner
			// one. The row id is read only after a successful insert.
			statementInsertMessage.ExecuteNonQuery();
		}
		catch(Exception e)
		{
			var message = string.Format(Resources.LogStrings.InsertMessageError(),
					folderId, messageId, size, fileName);
			var exInfo = new InvalidOperationException(message,e) ;
			throw exInfo;
		}
		val = GetLastInsertRowId();
		return val;
	}  /**********************************************************************/
	/// <summary>
	/// Obtiene las carpetas con sus hijos
	/// </summary>
	/// <param name="folderFilter"></param>
	/// <returns></returns>
	public IList<MailboxNode> ListFolderItems(string folderFilter)
	{
		var isFFempty = String.IsNullOrEmpty(folderFilter);
		var command = connection.CreateCommand();
		command.CommandType = CommandType.Text;
		// A null or empty filter selects all mailboxes. Otherwise a different query text is used
		// and bound to the filter.
		if (isFFempty)
		{
			command.CommandText = Resources.LogStrings.SelectAllMailboxes();
		}
		else
		{
			command.CommandText = Resources.LogStrings.SelectMailboxesLike();
			SQLiteParameter param1 = command.Parameters.Add(Resources.LogStrings.NameKey(), DbType.String);
			param1.Direction = ParameterDirection.Input;
			param1.Value = folderFilter;
		}
		SQLiteDataReader reader = command.ExecuteReader();
		var nodes = new List<MailboxNode>();
		while (reader.Read())
		{
			// The folder id column arrives as a long and is narrowed to int. That id becomes the
			// node's Level, which the child query below uses.
			var node = new MailboxNode((string) reader[Resources.LogStrings.NameKey()], (int) (long) reader[Resources.LogStrings.FolderIdKey()]);
			nodes.Add(node);
		}
		reader.Close();
		// The same command object is reused after its first reader is closed. The text is swapped
		// and a folder-id parameter is added, and when a filter was given, the name parameter
		// stays attached.
		command.CommandText = Resources.LogStrings.SelectFolderChildren();
		SQLiteParameter param2 = command.Parameters.Add(Resources.LogStrings.FolderIdKey(), DbType.Int32);
		param2.Direction = ParameterDirection.Input;
		// One child query runs per mailbox, each time with that mailbox's id. For example, three
		// mailboxes run the child query three times.
		foreach (var node in nodes)
		{
			param2.Value = ((FolderNode) node).Level;
			reader = command.ExecuteReader();
			while (reader.Read())
			{
				var childName = (string) reader[Resources.LogStrings.DestinationNameKey()];
				// The child's id is read from the AccountIdKey column and attached to the node
				// together with the name from DestinationNameKey.
				var childId = (int) (long) reader[Resources.LogStrings.AccountIdKey()];
				node.AddChild(childName, childId);
			}
			reader.Close();
		}
		return nodes;
	}  /**********************************************************************/
	public void SetUid(int account, ulong uid)
	{
		// The ulong UID is assigned to a parameter declared as Int64.
		statementUpdateUid.Parameters[Resources.LogStrings.UidValueKey()].Value = uid;
		statementUpdateUid.Parameters[Resources.LogStrings.AccountIdKey()].Value = account;
		statementUpdateUid.ExecuteNonQuery();
	}  /**********************************************************************/
	public void InsertMessageUid(int account, int mail, ulong uid)
	{
		// The mail id comes from InsertMessage's returned row id, and the account id identifies
		// the destination.
		statementInsertDestinationUid.Parameters[Resources.LogStrings.MailKey()].Value = mail;
		statementInsertDestinationUid.Parameters[Resources.LogStrings.AccountIdKey()].Value = account;
		statementInsertDestinationUid.Parameters[Resources.LogStrings.UidKey()].Value = uid;
		statementInsertDestinationUid.ExecuteNonQuery();
	}  /**********************************************************************/
	/// <summary>
	/// Inserta una carpeta de destino y devuelve el id insertado
	/// </summary>
	/// <param name="destFolder"></param>
	/// <param name="folder"></param>
	/// <returns></returns>
	private int InsertAndReturnIndex(int destFolder, string folder)
	{
		// The lookup in GetOrInsertFolder has already missed, so the same folder id and name are
		// inserted and the new row id is returned.
		statementInsertFolder.Parameters[Resources.LogStrings.DestinationFolderIdKey()].Value = destFolder;
		statementInsertFolder.Parameters[Resources.LogStrings.DestinationNameKey()].Value = folder;
		statementInsertFolder.ExecuteNonQuery();
		return GetLastInsertRowId();
	}  /**********************************************************************/
	/// <summary>
	/// Inserta un mensaje
	/// </summary>
	public void InsertAttachment(int mailId, int mailFolder, string fileName, int size, string contentId, string storagePath)
	{
		// The values are set by name, so the argument order, with mailId before mailFolder, need
		// not match the constructor's parameter order.
		statementInsertAttachment.Parameters[Resources.LogStrings.MailFolderKey()].Value = mailFolder;
		statementInsertAttachment.Parameters[Resources.LogStrings.MailIdKey()].Value = mailId;
		statementInsertAttachment.Parameters[Resources.LogStrings.FileKey()].Value = fileName;
		statementInsertAttachment.Parameters[Resources.LogStrings.SizeKey()].Value = size;
		statementInsertAttachment.Parameters[Resources.LogStrings.ContentIdKey()].Value = contentId;
		statementInsertAttachment.Parameters[Resources.LogStrings.StoragePathKey()].Value = storagePath;
		statementInsertAttachment.ExecuteNonQuery();
	}  /**********************************************************************/
	/// <summary>
	/// Obtiene los adjuntos de un elemento almacenado
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	public IList<MessageAttachments.AttachmentPart> ListAttachments(StoredItem item)
	{
		var parts = new List<MessageAttachments.AttachmentPart>();
		var command = connection.CreateCommand();
		command.CommandType = CommandType.Text;
		command.CommandText = Resources.LogStrings.SelectAttachments();
		SQLiteParameter param1 = command.Parameters.Add(Resources.LogStrings.MailIdKey(), DbType.Int32);
		param1.Direction = ParameterDirection.Input;
		// The stored item's Uid is the key for its attachments. For a mailbox item,
		// ListStoredItems fills it from the mail id column.
		param1.Value = item.Uid;
		SQLiteDataReader reader = command.ExecuteReader();
		while (reader.Read())
		{
			var part = new MessageAttachments.AttachmentPart();
			part.SetFileName((string) reader[Resources.LogStrings.FileKey()]);
			part.SetPartIndex((int) reader[Resources.LogStrings.SizeKey()]);
			part.SetContentId((string) reader[Resources.LogStrings.ContentIdKey()]);
			part.SetStoragePath((string) reader[Resources.LogStrings.StoragePathKey()]);
			parts.Add(part);
		}
		// When no attachments match, the method returns an empty list.
		reader.Close();
		return parts;
	}  /**********************************************************************/
	public int StartFullRun(string folderName, out int rowId)
	{
		// This starts a run record in Full mode. StartIncrementalRun does the same in Incremental mode.
		return InsertRun(folderName, out rowId, BackupMode.Full);
	}  /**********************************************************************/
	private int InsertRun(string folderName, out int rowId, BackupMode mode)
	{
		// GetOrInsertMailbox inserts the mailbox if it is missing, so a run always has a folder row to point
		// to.
		var folderId = GetOrInsertMailbox(folderName);
		var command = connection.CreateCommand();
		command.CommandType = CommandType.Text;
		command.CommandText = Resources.LogStrings.InsertRun();
		SQLiteParameter param1 = command.Parameters.Add(Resources.LogStrings.FolderIdKey(), DbType.Int32);
		param1.Direction = ParameterDirection.Input;
		param1.Value = folderId;
		SQLiteParameter param2 = command.Parameters.Add(Resources.LogStrings.ModeKey(), DbType.Int32);
		param2.Direction = ParameterDirection.Input;
		param2.Value = mode;
		SQLiteParameter param3 = command.Parameters.Add(Resources.LogStrings.StartDateKey(), DbType.DateTime);
		param3.Direction = ParameterDirection.Input;
		param3.Value = DateTime.Now;
		SQLiteParameter param4 = command.Parameters.Add(Resources.LogStrings.StopReasonKey(), DbType.Int32);
		param4.Direction = ParameterDirection.Input;
		// A new run starts with stop reason 0. EndRun sets the real reason when the run ends.
		param4.Value = StopReason.Unknown;
		// The return value is the number of rows inserted. The new run's id comes out through
		// rowId, read straight after the insert.
		int result = command.ExecuteNonQuery();
		rowId = GetLastInsertRowId();
		return result;
	}  /**********************************************************************/
	public int StartIncrementalRun(string folderName, out int rowId)
	{
		return InsertRun(folderName, out rowId, BackupMode.Incremental);
	}  /**********************************************************************/
	public int EndRun(ProcessingRecord record)
	{
		// The null check comes before any command is built, so a null record never touches the
		// database.
		if (record == null)
		{
			throw new ArgumentNullException(Resources.LogStrings.RecordParameterName());
		}

		var command = connection.CreateCommand();
		command.CommandType = CommandType.Text;
		command.CommandText = Resources.LogStrings.UpdateRun();
		SQLiteParameter param1 = command.Parameters.Add(Resources.LogStrings.CountKey(), DbType.Int32);
		param1.Direction = ParameterDirection.Input;
		param1.Value = record.RunId;
		SQLiteParameter param2 = command.Parameters.Add(Resources.LogStrings.EndDateKey(), DbType.DateTime);
		param2.Direction = ParameterDirection.Input;
		// The end time is the local time of this call, in the same form as the start time written
		// by InsertRun.
		param2.Value = DateTime.Now;
		SQLiteParameter param3 = command.Parameters.Add(Resources.LogStrings.BytesKey(), DbType.Int64);
		param3.Direction = ParameterDirection.Input;
		param3.Value = record.Bytes;
		SQLiteParameter param4 = command.Parameters.Add(Resources.LogStrings.RetriesKey(), DbType.Int32);
		param4.Direction = ParameterDirection.Input;
		param4.Value = record.Retries;
		SQLiteParameter param5 = command.Parameters.Add(Resources.LogStrings.StopReasonKey(), DbType.Int32);
		param5.Direction = ParameterDirection.Input;
		param5.Value = record.Reason;

		// The affected row count is returned without being checked. UpdateMessageFile, by
		// contrast, throws when its count is not one.
		int result = command.ExecuteNonQuery();
		return result;
	}  /**********************************************************************/
	public IEnumerable<ProcessingRecord> ListRuns()
	{
		var command = connection.CreateCommand();
		command.CommandType = CommandType.Text;
		command.CommandText = Resources.LogStrings.SelectAllRecords();
		IList<ProcessingRecord> ds;
		using (SQLiteDataReader reader = command.ExecuteReader())
		{
			ds = new List<ProcessingRecord>();

			while (reader.Read())
			{
				// Integer columns arrive as boxed longs, hence the double casts for mode, stop
				// reason and retries. When the end date is DBNull, Ended falls back to Started.
				// Bytes and Retries stay null when their columns are DBNull.
				var endDate = reader[Resources.LogStrings.EndDateKey()];
				var bytes = reader[Resources.LogStrings.BytesKey()];
				var retries = reader[Resources.LogStrings.RetriesKey()];
				var startDate = reader[Resources.LogStrings.StartDateKey()];
				var record = new ProcessingRecord
				{
					Kind = (BackupMode) (int) (long) reader[Resources.LogStrings.ModeKey()],
					MailboxName = (string) reader[Resources.LogStrings.NameKey()],
					Started = (DateTime) startDate,
					Ended = (DateTime?) (endDate is DBNull ? startDate : endDate),
					Bytes = (long?) (bytes is DBNull ? null : bytes),
					Retries = (retries is DBNull) ? null : (int?) (int) (long) retries,
					Reason = (StopReason) (int) (long) reader[Resources.LogStrings.StopReasonKey()]
				};
				ds.Add(record);
			}
		}
		
		// Every row has been copied into the list before the reader is disposed, so the returned
		// sequence does not depend on the open reader.
		return ds;
	}  /**********************************************************************/
}
