/*
 * Holds a file handle and path, filled in by derived classes, and gives read-only streams over
 * them. Accessors throw once the object is disposed. Dispose calls Release(true) only once,
 * closing the handle, while the finalizer calls Release(false), which leaves the handle alone.
 */
using System;
using System.IO;
using Microsoft.Win32.SafeHandles;

public class FileSourceBase : IDisposable
{

    protected SafeFileHandle handle;

    protected string path;

    private bool disposed;

    protected FileSourceBase()
    {
    }

    internal virtual SafeFileHandle GetHandle()
    {
        this.EnsureNotDisposed();
        return this.handle;
    }

    public string GetPath()
    {
        this.EnsureNotDisposed();
        return this.path;
    }

    protected void EnsureNotDisposed()
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(Resources.LogStrings.ObjectDisposedName());
        }
    }

    protected virtual void Release(bool disposing)
    {
        if (disposing && this.handle != null)
        {
            this.handle.Close();
        }
    }

    public void Dispose()
    {
        if (!this.disposed)
        {
            this.Release(true);
            disposed = true;
            GC.SuppressFinalize(this);
        }
    }

    ~FileSourceBase()
    {
        this.Release(false);
    }

    public virtual Stream OpenStream()
    {
        this.EnsureNotDisposed();
        // The stream is built on the open handle itself rather than reopening the file by path.
        return new FileStream(this.GetHandle(), FileAccess.Read);
    }
}
