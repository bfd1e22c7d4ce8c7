using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The lines of a log file, newest (last) first. A missing file gives no lines.
/// </summary>
public class LogLineReader : IEnumerable<string>
{
	private readonly string m_path;

	public LogLineReader(string path)
	{
		m_path = path;
	}

	public IEnumerator<string> GetEnumerator()
	{
		var lines = new List<string>();
		if (File.Exists(m_path))
		{
			// The log appender releases the file between writes, so it can be read while logging.
			using (var reader = new StreamReader(new FileStream(m_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
					lines.Add(line);
			}
		}
		lines.Reverse();
		return lines.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}

public static class LogFiles
{
	public static string CurrentLogFile()
	{
		return LogConfigurator.GetLogFileName();
	}
}
