/*
 * Checks how LicenseManager judges licence files written with FreewareLicense, and what happens
 * when the licensing service refuses registration. SignedInAs makes the account a Google one with
 * the given e-mail, which the manager compares with the licence's e-mail. PlaceUnsignedLicence
 * writes a licence whose signature cannot verify, so it can never count as registered.
 */
using System;
using System.IO;
using System.Web.Services.Protocols;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using Xunit;

public class LicenseTests : IClassFixture<StandIns>
{
    /// <summary>
    /// ConsoleTests uses this too, before opening the not-registered notice.
    /// </summary>
    public static void SignedInAs(string email)
    {
        Configuration configuration = TestArchive.Configuration();
        configuration.UsedAccount = Configuration.UsedAccountType.InstalledApplications;
        configuration.InstalledApplicationConfiguration.EMail = email;
    }

    // Made by the program's own class and never signed, so its signature can't verify.
    public static void PlaceUnsignedLicence(string email)
    {
        new FreewareLicense(email, Configuration.LicenseProductName, new Version(1, 0), "").Save(Configuration.DefaultLicenseFileName);
    }

    [Fact]
    public void NoLicenceFileOrAnUnverifiedOneIsNotRegistered()
    {
        SignedInAs("me@example.com");
        File.Delete(Configuration.DefaultLicenseFileName);
        Assert.False(LicenseManager.HasValidLicense);
        Assert.Equal("Not registered", LicenseManager.GetLicenseStatus());

        PlaceUnsignedLicence("me@example.com");
        Assert.False(LicenseManager.HasValidLicense);
        Assert.Equal("Not registered", LicenseManager.GetLicenseStatus());
        // The e-mail is still read from the unverified file, even though the status is not
        // registered.
        Assert.Equal("me@example.com", LicenseManager.GetLicensedEmail);
    }

    [Fact]
    public void ALicenceForAnotherEmailIsClearedAndSavedBack()
    {
        SignedInAs("me@example.com");
        PlaceUnsignedLicence("other@example.com");

        Assert.False(LicenseManager.HasValidLicense);
        FreewareLicense saved;
        Assert.True(FreewareLicense.TryLoadLicense(Configuration.DefaultLicenseFileName, out saved));
        // A licence for another address is saved back with its e-mail cleared.
        Assert.Equal("", saved.Email);
    }

    [Fact]
    public void TheLicensingServiceRefusalReachesTheCaller()
    {
        SignedInAs("me@example.com");
        File.Delete(Configuration.DefaultLicenseFileName);

        var refusal = Assert.Throws<SoapException>(() => LicenseManager.RegisterLicense());
        Assert.Contains("issues no licences", refusal.Message);
        // The SoapException reaches the caller unwrapped, and no licence file is written.
        Assert.False(File.Exists(Configuration.DefaultLicenseFileName));
    }
}
