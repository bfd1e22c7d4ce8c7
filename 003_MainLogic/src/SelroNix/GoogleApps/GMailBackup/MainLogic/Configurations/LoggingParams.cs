/*
 * Abstract logging settings: level and protocol flag. XmlInclude lets a Log4NetConfiguration be
 * serialized where LoggingParams is declared, and CheckForErrors reports nothing.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
  [Obfuscation( Exclude = true, Feature = "properties renaming" )]
  [XmlInclude(typeof(Log4NetConfiguration))]
  public abstract class LoggingParams : IErrorReporter
  {
    public LoggingLevel LoggingLevel
    { get; set; }

    public bool LogProtocol
    { get; set; }

    public IList<string> CheckForErrors()
    {
      return new string[0];
    }
  }
}
