/*
 * Checks that submitting a support report with logs posts the message, the signed-in email and a
 * base64 zip to the feedback receiver of the shared StandIns server. The zip must hold the current
 * log file, the licence and the settings with secrets masked. The test first saves a password and
 * refresh token, reconfigures logging from the saved configuration, and has a warning logged, so
 * the zip has known content to look for. It also checks that the report's working folder under the
 * log directory is removed afterwards.
 */
using System;
using System.IO;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using Xunit;

public class SupportReportTests : IClassFixture<StandIns>
{
    readonly StandIns _standIns;

    public SupportReportTests(StandIns standIns)
    {
        _standIns = standIns;
    }

    /// <summary>
    /// Reads one zip entry, looked up by its exact name, to the end as text.
    /// </summary>
    static string Entry(ZipFile zip, string name)
    {
        using (var reader = new StreamReader(zip.GetInputStream(zip.GetEntry(name))))
            return reader.ReadToEnd();
    }

    [Fact]
    public void ReportWithLogsSendsTheLogLicenceAndMaskedSettings()
    {
        LicenseTests.SignedInAs("me@example.com");
        Configuration configuration = TestArchive.Configuration();
        configuration.UserAccount.Password = "secret password";
        configuration.InstalledApplicationConfiguration.RefreshToken = "1/refresh-token";
        // Saved so that the settings packed into the report carry a real password and refresh
        // token, which are later expected as five asterisks each.
        configuration.Save();
        LogConfigurator.Configure((Log4NetConfiguration)configuration.LoggingParams);
        // Revoking a token the service does not know logs the warning that is later looked for in
        // the zipped log.
        OAuthToken.RevokeToken("unknown");
        LicenseTests.PlaceUnsignedLicence("me@example.com");

        LicenseManager.SubmitSupportReport("The backup stops.", true);

        var received = new XmlDocument();
        received.Load(_standIns.Server.Feedback.File);
        Assert.Equal("The backup stops.", received.GetElementsByTagName("message")[0].InnerText);
        Assert.Equal("me@example.com", received.GetElementsByTagName("email")[0].InnerText);
        // The log element carries the whole zip as base64 text.
        byte[] zipped = Convert.FromBase64String(received.GetElementsByTagName("log")[0].InnerText);
        using (var zip = new ZipFile(new MemoryStream(zipped)))
        {
            // The log entry is stored under the log file's bare name, without its directory.
            Assert.Contains("WARN Could not revoke the token.", Entry(zip, Path.GetFileName(LogConfigurator.GetLogFileName())));
            Assert.Contains("<email>me@example.com</email>", Entry(zip, "license.xml"));
            string settings = Entry(zip, "Settings.xml");
            Assert.Contains("<Password>*****</Password>", settings);
            Assert.Contains("<RefreshToken>*****</RefreshToken>", settings);
        }
        Assert.False(Directory.Exists(Path.Combine(Configuration.LogFilesDirectory, "SupportReport")));
    }
}
