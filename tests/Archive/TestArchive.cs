using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;

/// <summary>
/// The tests' home: the program's first start, made once per run.
/// </summary>
static class TestArchive
{
    public static Configuration Configuration()
    {
        Configuration created = ConfigurationHelper.CreateInitialConfiguration(null);
        if (created != null)
            created.Save();
        return AppConfig.Current();
    }
}
