/*
 * File-logging settings (target path, size limit and layout pattern), filled in by
 * ConfigurationHelper.CreateFileAppender.
 */
using System.Reflection;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
  [Obfuscation( Exclude = true, Feature = "properties renaming" )]
  public class FileAppender : LogAppender
  {
    public string FileName
    { get; set; }

    public long MaxFileSize
    { get; set; }

    public string PatternLayout
    { get; set; }
  }
}
