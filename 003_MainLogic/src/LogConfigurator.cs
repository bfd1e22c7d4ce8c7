/*
 * Turns the application's logging settings into a log4net setup that writes to one file rolled by
 * size. Configure supplies a default file appender when none is set, then applies the settings.
 * Applying builds the appender, gives it a threshold and a layout, and puts it in place of every
 * appender previously attached to the root. The log file name is read and changed through the
 * current application config, and SetLogFileName reapplies the whole configuration so the new path
 * takes effect at once. Only file appender settings are handled; any other kind makes
 * configuration throw.
 */
using System;
using System.Text;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using log4net.Repository.Hierarchy;
using log4net;
using log4net.Core;
using FileAppender = SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations.FileAppender;

public static class LogConfigurator
{
    private static Log4NetConfiguration Configuration
    {
        get
        {
            // The cast requires LoggingParams to hold a Log4NetConfiguration, and every read
            // fetches the current config again.
            return (Log4NetConfiguration)AppConfig.Current().LoggingParams;
        }
    }

    public static string GetLogFileName()
    {
        // The cast throws InvalidCastException if the configured appender is not a FileAppender.
        return ((FileAppender)Configuration.LogAppenderConfig).FileName;
    }

    public static void SetLogFileName( string p_logFile )
    {
        ((FileAppender)Configuration.LogAppenderConfig).FileName = p_logFile;
        // Configure rebuilds the appender, so the new file is used immediately; the old appender
        // is closed by the reset in _Apply.
        Configure( Configuration );
    }

    public static void Configure( Log4NetConfiguration p_configuration )
    {
        if ( p_configuration.LogAppenderConfig == null )
        {
            p_configuration.LogAppenderConfig = ConfigurationHelper.CreateFileAppender();
        }

        _Apply( p_configuration );
    }

    private static void _Apply( Log4NetConfiguration p_configuration )
    {
        if (p_configuration == null)
            throw new ArgumentNullException( Resources.LogStrings.ConfigurationParameterName() );

        var appenderConfig = p_configuration.LogAppenderConfig;

        IAppender appender = _CreateAppender( appenderConfig );
        AppenderSkeleton appenderSkeleton = appender as AppenderSkeleton;

        if ( appenderSkeleton != null )
        {
            // "No log" (Int32.MaxValue) has no member name; log4net names that value OFF.
            string levelName = Enum.GetName( typeof ( LoggingLevel ), p_configuration.LoggingLevel ) ?? Level.Off.Name;
            // The enum's numeric value is used directly as the log4net level value, so
            // LoggingLevel values have to follow log4net's scale for the threshold to filter as
            // named.
            appenderSkeleton.Threshold = new Level(
                (int)p_configuration.LoggingLevel,
                levelName );

            if ( appenderConfig is FileAppender )
            {
                appenderSkeleton.Layout = new PatternLayout( ( appenderConfig as FileAppender ).PatternLayout );
            }
            // ActivateOptions has to come after the properties are set, because log4net appenders
            // apply their settings only when activated.
            appenderSkeleton.ActivateOptions();
        }

        // BasicConfigurator adds the appender to the root rather than replacing earlier ones, so
        // the earlier appenders are closed and dropped first.
        LogManager.GetRepository().ResetConfiguration();
        BasicConfigurator.Configure( appender );

        Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
        // A root level of Debug lets every event from debug upward reach the appender, and the
        // appender's threshold then does the actual filtering.
        hierarchy.Root.Level = Level.Debug;
    }

    private static IAppender _CreateAppender( LogAppender p_appenderConfig )
    {
        if (p_appenderConfig == null)
            throw new ArgumentNullException( Resources.LogStrings.AppenderConfigParameterName() );

        if ( p_appenderConfig is FileAppender )
        {
            PatternLayout patternLayout = new PatternLayout( ( p_appenderConfig as FileAppender ).PatternLayout );
            patternLayout.ActivateOptions();

            // With MinimalLock the file is opened only for each write. With size rolling and
            // MaxSizeRollBackups set to 1, at most one backup sits beside the current file once it
            // passes MaxFileSize.
            RollingFileAppender appender = new RollingFileAppender
            {
                File = ( p_appenderConfig as FileAppender ).FileName,
                MaxFileSize = ( p_appenderConfig as FileAppender ).MaxFileSize,
                Encoding = Encoding.UTF8,
                Layout = patternLayout,
                ImmediateFlush = true,
                AppendToFile = true,
                LockingModel = new log4net.Appender.FileAppender.MinimalLock(),
                MaxSizeRollBackups = 1,
                RollingStyle =  RollingFileAppender.RollingMode.Size,
                StaticLogFileName = true
            };

            return appender;
        }

        // Reached for any appender setting that is not a FileAppender.
        throw new NotImplementedException( Resources.LogStrings.OnlyFileAppendersSupported() );
    }
}
