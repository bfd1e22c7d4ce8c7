/*
 * Checks configuration handling from first start to validation. A first start is expected to
 * create the log folder, the configuration file and the database, and a later start to create
 * nothing and open the database. Saved secrets must not appear in plain form in the configuration
 * file but must load back unchanged. CheckForErrors is expected to report, in a fixed order, the
 * endpoint and data folder problems plus only the fields of the chosen account type.
 */
using System.IO;
using System.Linq;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using Xunit;

public class ConfigurationTests
{
    [Fact]
    public void FirstStartCreatesFoldersAndArchiveLaterStartsLoadThem()
    {
        // Gives a configuration only when none exists yet, otherwise null; the test accepts
        // either, since another test may already have saved one.
        Configuration created = ConfigurationHelper.CreateInitialConfiguration(null);
        if (created != null)
            created.Save();
        string database = Path.Combine(AppConfig.Current().DataEngineConfiguration.DataFolder, ConfigurationHelper.DatabaseFileName);

        Assert.True(Directory.Exists(Configuration.LogFilesDirectory));
        Assert.True(File.Exists(Configuration.DefaultConfigurationFileName));
        Assert.True(File.Exists(database));
        // After saving, a second call must return null.
        Assert.Null(ConfigurationHelper.CreateInitialConfiguration(null));
        using (IMailArchive archive = ConfigurationHelper.CreateDataStore(AppConfig.Current().DataEngineConfiguration))
            Assert.True(archive.GetVersion() >= 0);
    }

    [Fact]
    public void SavedSecretsAreEncryptedAndLoadPlain()
    {
        Configuration configuration = TestArchive.Configuration();
        configuration.UsedAccount = Configuration.UsedAccountType.InstalledApplications;
        configuration.UserAccount.EMail = "someone@example.com";
        configuration.UserAccount.Password = "secret password";
        configuration.InstalledApplicationConfiguration.RefreshToken = "1/refresh-token";
        configuration.Save();

        string xml = File.ReadAllText(Configuration.DefaultConfigurationFileName);
        Assert.DoesNotContain("secret password", xml);
        Assert.DoesNotContain("1/refresh-token", xml);
        // Loading through the configuration store must give back the plain password and refresh
        // token.
        Configuration loaded = ConfigurationProvider.GetConfigurationStore().Load();
        Assert.Equal("secret password", loaded.UserAccount.Password);
        Assert.Equal("1/refresh-token", loaded.InstalledApplicationConfiguration.RefreshToken);
        Assert.Equal("someone@example.com", loaded.UserAccount.EMail);
    }

    [Fact]
    public void CheckForErrorsListsTheProblemsOfTheChosenAccount()
    {
        var configuration = new Configuration();
        configuration.UsedAccount = Configuration.UsedAccountType.SingleUser;
        configuration.ImapEndPoint.Host = "";
        // A UNC share path is expected to give both the existing-directory error and the network
        // share error.
        configuration.DataEngineConfiguration.DataFolder = @"\\server\share";

        var errors = configuration.CheckForErrors();

        // SingleUser is chosen, so the expected list holds the single-user e-mail and password
        // errors and nothing for the installed-application account.
        Assert.Equal(new[]
        {
            "ImapEndPoint.Host can't be empty",
            "DataEngine.DataFolder must be existing dir",
            "Data path can't point to network share (network shares not supported).",
            "UserAccount.EMail can't be empty",
            "UserAccount.Password can't be empty"
        }, errors.ToArray());
    }
}
