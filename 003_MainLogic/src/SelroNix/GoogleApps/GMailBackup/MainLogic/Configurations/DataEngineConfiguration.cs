/*
 * Holds the data engine's folder and connection string. CheckForErrors returns one message per
 * problem, and an empty list means the settings are valid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
  [Obfuscation( Exclude = true, Feature = "properties renaming" )]
  public class DataEngineConfiguration : IErrorReporter
  {
    public string DataFolder
    { get; set; }

    public string ConnectionString
    { get; set; }

    /// <summary>
    /// Not written to XML, so deserialization leaves it false.
    /// </summary>
    [XmlIgnore()]
    public bool RepositoryIsNewlyCreated
    { get; set; }

    public IList<string> CheckForErrors()
    {
      List<string> sortedList = new List<string>();

      if (string.IsNullOrEmpty( this.DataFolder ))
      {
        sortedList.Add( "DataEngine.DataFolder can't be empty" );
      }
      else
      {
        // With an empty folder, the existence and backslash checks are skipped; otherwise both can
        // add a message.
        if ( !Directory.Exists( this.DataFolder ) )
        {
          sortedList.Add( "DataEngine.DataFolder must be existing dir" );
        }
        // A path with a leading backslash, as in \\server\share, is rejected.
        if ( this.DataFolder.StartsWith( @"\" ) )
          sortedList.Add( @"Data path can't point to network share (network shares not supported)." );
      }

      if ( string.IsNullOrEmpty( this.ConnectionString ) )
        sortedList.Add( "DataEngine.ConnectionString can't be empty" );

      return sortedList;
    }
  }
}
