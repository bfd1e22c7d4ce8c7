/*
 * Log4net settings that add an appender. XmlInclude lets XmlSerializer handle a FileAppender held
 * in the LogAppender-typed property.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
  [Obfuscation( Exclude = true)]
  [Serializable]
  [XmlInclude(typeof(FileAppender))]
  public class Log4NetConfiguration : LoggingParams
  {
    public LogAppender LogAppenderConfig
    { get; set; }
  }
}
