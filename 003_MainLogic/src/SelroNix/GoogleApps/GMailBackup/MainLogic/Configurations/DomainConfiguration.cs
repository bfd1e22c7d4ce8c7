/*
 * Describes a domain by name, admin email and service account, and validates all three together.
 */
using System.Collections.Generic;
using System.Reflection;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
  [Obfuscation( Exclude = true, Feature = "properties renaming" )]
  public class DomainConfiguration : IErrorReporter
  {
    public DomainConfiguration()
    {
      // CheckForErrors needs a non-null ServiceAccount, which this assignment provides for a new
      // instance.
      this.ServiceAccount = new ServiceAccount();
    }


    public string DomainName
    { get; set; }

    public string DomainAdminEmail
    { get; set; }

    public ServiceAccount ServiceAccount
    { get; set; }


    public IList<string> CheckForErrors()
    {
      List<string> sortedList = new List<string>();

      if ( string.IsNullOrEmpty( this.DomainName ) )
        sortedList.Add( "DomainConfiguration.DomainName can't be empty" );
      if (string.IsNullOrEmpty(this.DomainAdminEmail))
        sortedList.Add("DomainConfiguration.DomainAdminEmail can't be empty");

      // Service account messages come after the domain's own two checks.
      sortedList.AddRange( this.ServiceAccount.CheckForErrors() );

      return sortedList;
    }
  }
}
