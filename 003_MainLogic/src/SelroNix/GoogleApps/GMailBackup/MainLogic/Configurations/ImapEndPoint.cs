/*
 * IMAP server address: host, port and SSL flag, with a validation method.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Xml.Serialization;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
  [Obfuscation( Exclude = true, Feature = "properties renaming"   )]
  public class ImapEndPoint : IErrorReporter
  {
    public string Host
    { get; set; }

    public int Port
    { get; set; }

    public bool UseSSL
    { get; set; }


    public IList<string> CheckForErrors()
    {
      List<string> sortedList = new List<string>();

      // Only Host is checked; any Port value, including 0 or a negative number, passes, and so
      // does either UseSSL value.
      if (string.IsNullOrEmpty(this.Host))
        sortedList.Add("ImapEndPoint.Host can't be empty");

      return sortedList;
    }

  }
}
