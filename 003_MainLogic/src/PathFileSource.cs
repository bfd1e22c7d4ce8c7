/*
 * Reads a file by path: each OpenStream opens a new read-only FileStream, and asking for a handle
 * throws NotSupportedException.
 */
using System;
using System.IO;
using Microsoft.Win32.SafeHandles;

public class PathFileSource : FileSourceBase
{

	public PathFileSource(string filePath)
	{
		path = filePath;
	}

	internal override SafeFileHandle GetHandle()
	{
		throw new NotSupportedException();
	}

	public override Stream OpenStream()
	{
		EnsureNotDisposed();
		return new FileStream(path, FileMode.Open, FileAccess.Read);
	}
}
