/*
 * Stores one Configuration as XML in the file named by Configuration.DefaultConfigurationFileName.
 * Save calls PrepareForSave before serializing and OnConfigurationChanged afterwards. Load returns
 * null when the file is absent; otherwise it deserializes the file and calls PrepareForUse.
 */
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
  [Obfuscation( Exclude = true, Feature = "properties renaming" )]
  public class ConfigurationXmlSaver: ConfigurationStore
  {
    /// <summary>
    /// One serializer is built once and shared by every instance.
    /// </summary>
    static readonly XmlSerializer s_xmlSerializer = XmlSerializer.FromTypes( new[] { typeof(Configuration) } )[ 0 ];

    public override void Save( Configuration p_configuration )
    {
      using (var fs = new FileStream( Configuration.DefaultConfigurationFileName, FileMode.OpenOrCreate, FileAccess.Write ))
      {
        fs.Seek( 0, SeekOrigin.Begin );
        // OpenOrCreate keeps the old contents, so the file is truncated first; otherwise a shorter
        // new document would leave stale bytes from a longer old one.
        fs.SetLength( 0 );
        fs.Flush();

        p_configuration.PrepareForSave();
        s_xmlSerializer.Serialize( fs, p_configuration );

        p_configuration.OnConfigurationChanged();
      }
    }

    public override Configuration Load()
    {
      string filename =  Configuration.DefaultConfigurationFileName;
      if (!File.Exists( filename ))
        return null;

      Configuration result;

      using (var fs = new FileStream( filename, FileMode.Open, FileAccess.Read ))
      { 
        object o = s_xmlSerializer.Deserialize( fs );

        // and set some useful properties...
        result = (Configuration) o;
        result.PrepareForUse();
      }

      return result;
    }
  }
}
