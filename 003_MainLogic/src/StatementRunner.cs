/// <summary>
/// Runs SQL scripts in batches. Lines with one marker prefix are skipped; a second prefix, compared
/// case-insensitively, ends the current batch and runs it.
/// </summary>
public abstract class StatementRunner {
    /// <summary>
    /// Executes the buffered commands, if there are any
    /// </summary>
    public int ExecuteBuffered(System.Text.StringBuilder buffer) {
        // Nothing runs for an empty buffer, which returns 0 affected rows.
        string commands = buffer.ToString();
        if (commands.Length > 0) {
            return this.ExecuteStatement(commands);
        }return 0;
    }
    /// <summary>
    /// Reading SQLite commands from a string, in a  batch fashion
    /// </summary>
    /// <param name="script">
    /// The script contain all the commands to perform.
    /// </param>
    public void RunScript(string script) {
        string[] lines = script.Split(new[] {
            System.Environment.NewLine
        }, System.StringSplitOptions.RemoveEmptyEntries);
        System.Text.StringBuilder buffer = new System.Text.StringBuilder();
        foreach (string line in lines) {
            // One-character lines cannot carry a prefix and are appended as they are.
            if (line.Length > 1) {
                string prefix = line.Substring(0, 2);
                if (prefix == Resources.LogStrings.SqlCommentPrefix()) {
                    continue;
                }if (prefix.ToLower() == Resources.LogStrings.SqlBatchSeparator()) {
                    ExecuteBuffered(buffer);buffer.Clear();
                    continue;
                }
            }buffer.AppendLine(line);
        }ExecuteBuffered(buffer);
    }
    /// <summary>
    /// Execute the commands from a stream
    /// </summary>
    /// <param name="stream">
    /// the commands contained in the stream will be executed
    /// immediatly, as they are read.
    /// </param>
    public void RunScriptStream(System.IO.Stream stream) {
        System.Text.StringBuilder buffer = new System.Text.StringBuilder();
        using (System.IO.StreamReader reader = new System.IO.StreamReader(stream)) {
            while (!reader.EndOfStream) {
                // Blank lines are dropped, which matches the RemoveEmptyEntries split in
                // RunScript.
                string line = reader.ReadLine();if (!string.IsNullOrEmpty(line)) {
                    if (line.Length > 1) {
                        string prefix = line.Substring(0, 2);
                        if (prefix == Resources.LogStrings.SqlCommentPrefix()) {
                            continue;
                        }if (prefix.ToLower() == Resources.LogStrings.SqlBatchSeparator()) {
                            ExecuteBuffered(buffer);buffer.Clear();
                            continue;
                        }
                    }buffer.AppendLine(line);
                }
            }ExecuteBuffered(buffer);
        }
    }
    public abstract int ExecuteStatement(string statement);
}
public sealed class SqliteStatementRunner : StatementRunner {
    private readonly System.Data.SQLite.SQLiteConnection connection;
    public SqliteStatementRunner(System.Data.SQLite.SQLiteConnection connection) {
        this.connection = connection;
    }
    public override int ExecuteStatement(string statement) {
        // Each call creates a command and runs the whole batch text as one statement set. The
        // command is disposed after it runs.
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand()) {command.CommandType = System.Data.CommandType.Text;command.CommandText = statement;int affected = command.ExecuteNonQuery();return affected;}
    }
}
