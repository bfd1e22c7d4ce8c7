/*
 * Temporary file created through Win32IO; every Release deletes it, closing the handle first when
 * called from Dispose.
 */
using System.IO;
using Mail;

public sealed class TempFile : FileSourceBase
{
	public TempFile()
	{
		handle = Win32IO.CreateTemporaryFile(out path);
	}

	public TempFile(string extension)
	{
		handle = Win32IO.CreateTemporaryFile(extension, out path);
	}

	protected override void Release(bool disposing)
	{
        base.Release(disposing);
		global::System.IO.File.Delete(path);
	}
}
