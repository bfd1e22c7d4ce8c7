using System;
using System.IO;
using Microsoft.Win32.SafeHandles;

namespace Mail
{
  /// <summary>
  /// Temporary files that go away when their handle closes.
  /// </summary>
  public static class Win32IO
  {
    public static SafeFileHandle CreateTemporaryFile(out string path)
    {
      return CreateTemporaryFile(string.Empty, out path);
    }

    public static SafeFileHandle CreateTemporaryFile(string extension, out string path)
    {
      path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
      var stream = new FileStream(path, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete, 4096, FileOptions.DeleteOnClose);
      // The handle alone owns the file from here on, so the stream's finalizer must not close it.
      GC.SuppressFinalize(stream);
      return stream.SafeFileHandle;
    }
  }
}
