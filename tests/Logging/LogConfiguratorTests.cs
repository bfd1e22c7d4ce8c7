/*
 * Checks that LogConfigurator sends log4net output to a file at the configured level, that
 * SetLogFileName redirects that file, and that an out-of-range level writes nothing. FileLogging
 * builds a configuration whose file appender writes to a fresh GUID-named file under the log
 * directory, so each test reads only its own output. Dispose reconfigures logging from
 * AppConfig.Current after every test, so later tests find the program's usual log setup again.
 */
using System;
using System.IO;
using log4net;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using Xunit;

public class LogConfiguratorTests : IDisposable
{
    static readonly ILog Log = LogManager.GetLogger(typeof(LogConfiguratorTests));

    static Log4NetConfiguration FileLogging(LoggingLevel level, out string file)
    {
        // Its result is discarded; it is called before Configuration.LogFilesDirectory is read.
        TestArchive.Configuration();
        FileAppender appender = ConfigurationHelper.CreateFileAppender();
        appender.FileName = file = Path.Combine(Configuration.LogFilesDirectory, Guid.NewGuid() + ".log");
        return new Log4NetConfiguration { LoggingLevel = level, LogAppenderConfig = appender };
    }

    public void Dispose()
    {
        LogConfigurator.Configure((Log4NetConfiguration)AppConfig.Current().LoggingParams);
    }

    [Fact]
    public void ConfigureWritesTheFileAtTheConfiguredLevel()
    {
        string file;
        LogConfigurator.Configure(FileLogging(LoggingLevel.High, out file));
        Log.Debug("below the level");
        Log.Info("at the level");

        string text = File.ReadAllText(file);
        // The whole file must be exactly one line: a timestamp with comma-separated milliseconds,
        // INFO and the message. So the Debug call above must have written nothing, which shows
        // that High passes Info but not Debug.
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d,\d{3} INFO at the level\r?\n$", text);
    }

    [Fact]
    public void SetLogFileNameMovesLogging()
    {
        LogConfigurator.Configure((Log4NetConfiguration)TestArchive.Configuration().LoggingParams);
        string first = LogConfigurator.GetLogFileName(), moved = Path.Combine(Configuration.LogFilesDirectory, Guid.NewGuid() + ".log");
        LogConfigurator.SetLogFileName(moved);
        Log.Error("after the move");
        // Logging is put back before the files are read. The second assertion shows the message
        // went only to the new file and was not copied to the first.
        LogConfigurator.SetLogFileName(first);

        Assert.Contains("ERROR after the move", File.ReadAllText(moved));
        Assert.DoesNotContain("after the move", File.ReadAllText(first));
    }

    [Fact]
    public void NoLogWritesNothing()
    {
        string file;
        // int.MaxValue matches no named level, and even a Fatal message is expected to be dropped;
        // a missing file and an empty file both pass.
        LogConfigurator.Configure(FileLogging((LoggingLevel)int.MaxValue, out file));
        Log.Fatal("not written");

        Assert.True(!File.Exists(file) || File.ReadAllText(file) == "");
    }
}
