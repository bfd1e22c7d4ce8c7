using System.IO;
using Mail;

public sealed class TempFile : FileSourceBase
{
	public TempFile()
	{
		handle = Win32IO.CreateTemproraryFile(out path);
	}

	public TempFile(string directory)
	{
		handle = Win32IO.CreateTemproraryFile(directory, out path);
	}

	protected override void Release(bool disposing)
	{
        base.Release(disposing);
		// Deletes the file after the handle is closed, and also when run from the finalizer.
		global::System.IO.File.Delete(path);
	}
}
