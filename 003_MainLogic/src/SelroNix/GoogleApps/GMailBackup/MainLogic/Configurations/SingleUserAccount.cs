/*
 * Email and password of one user account; only the encrypted form of the password is persisted.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
  [Obfuscation( Exclude = true, Feature = "properties renaming" )]
  public class SingleUserAccount: IErrorReporter
  {
    string m_eMail;

    public string EMail
    {
      get { return m_eMail; }
      set { m_eMail = value; }
    }

    [XmlIgnore]
    public string Password
    { get; set; }

    /// <summary>
    /// Saved under the element name Password, so the plain Password property never reaches XML.
    /// </summary>
    [XmlElement("Password")]
    public string EncryptedPassword
    { get; set; }

    public IList<string> CheckForErrors()
    {
      // A capacity of 2 matches the two possible messages.
      List<string> sortedList = new List<string>(2);

      if ( string.IsNullOrEmpty(this.EMail) )
        sortedList.Add( "UserAccount.EMail can't be empty" );

      // Validation checks the plain Password, not EncryptedPassword.
      if (string.IsNullOrEmpty(this.Password))
        sortedList.Add("UserAccount.Password can't be empty");

      return sortedList;
    }

  }
}
