/*
 * Sign-in settings for one installed-application account. Only EMail, SignOutOnExit, the encrypted
 * refresh token and TokenIssueDate go to XML. The plain token, the client credentials and the
 * OAuthToken stay only in memory.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
  [Obfuscation( Exclude = true, Feature = "properties renaming" )]
  public class InstalledApplicationConfiguration : IErrorReporter
  {
    public string EMail
    { get; set; }

    public bool SignOutOnExit
    { get; set; }

    [XmlIgnore()]
    public string RefreshToken
    { get; set; }

    [XmlIgnore()]
    public string ClientIdEncrypted
    { get; set; }

    [XmlIgnore()]
    public string ClientSecretEncrypted
    { get; set; }

    /// <summary>
    /// Written under the element name RefreshToken, so the XML holds only the encrypted form.
    /// </summary>
    [XmlElement( "RefreshToken" )]
    public string RefreshTokenEncrypted
    { get; set; }

    public DateTime? TokenIssueDate
    { get; set; }

    [XmlIgnore()]
    public string ClientId
    { get; set; }

    [XmlIgnore()]
    public string ClientSecret
    { get; set; }

    [XmlIgnore()]
    public OAuthToken Token
    { get; set; }

    public System.Collections.Generic.IList<string> CheckForErrors()
    {
      // Reports no errors for any values.
      return new string[0];
    }

  }
}
