using System;

public static class FormatHelper
{
	public static string Format(DateTime? time)
	{
		return time.HasValue ? time.Value.ToString("g") : "never";
	}

	/// <summary>
	/// A size in bytes as B, KB or MB.
	/// </summary>
	public static string Format(long bytes)
	{
		if (bytes < 1024)
			return bytes + " B";
		if (bytes < 1024 * 1024)
			return (bytes / 1024.0).ToString("0.#") + " KB";
		return (bytes / (1024.0 * 1024)).ToString("0.#") + " MB";
	}
}
