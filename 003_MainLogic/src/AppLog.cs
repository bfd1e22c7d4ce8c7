/*
 * Sends the application's log messages through one log4net logger and builds MailKit protocol
 * loggers. The static logger is fetched by name once, when the class is first used. Configuration
 * is applied separately: ApplyLog4NetConfiguration hands it to LogConfigurator. Each level-named
 * method forwards directly to the matching ILog call, and the Format variants pass their arguments
 * on for composite formatting. CreateProtocolLogger reads the current application config. When
 * protocol logging is on, each connect event and each client or server buffer is written as a
 * debug entry; otherwise MailKit's NullProtocolLogger discards them.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations;
using System;
using System.Text;
using MailKit;

internal static class AppLog
{
    /// <summary>
    /// The lookup runs once, at type initialisation, so later reconfiguration through
    /// LogConfigurator changes where output goes without replacing this field.
    /// </summary>
    private static readonly ILog s_logger = LogManager.GetLogger( Resources.LogStrings.LoggerName() );

    internal static void ApplyLog4NetConfiguration( Log4NetConfiguration p_configuration )
    {
        LogConfigurator.Configure( p_configuration );
    }

    public static void LogErrorException( object p_message, Exception p_exception )
    {
        s_logger.Error( p_message, p_exception );
    }

    public static void LogError( object p_message )
    {
        s_logger.Error( p_message );
    }

    public static void LogErrorFormat( string p_format, params object[] p_args )
    {
        s_logger.ErrorFormat( p_format, p_args );
    }

    public static void LogWarning( object p_message )
    {
        s_logger.Warn( p_message );
    }

    public static void LogWarningFormat( string p_format, params object[] p_args )
    {
        s_logger.WarnFormat( p_format, p_args );
    }

    public static void LogInfo( object p_message )
    {
        s_logger.Info( p_message );
    }

    public static void LogInfoFormat( string p_format, params object[] p_args )
    {
        s_logger.InfoFormat( p_format, p_args );
    }

    public static void LogDebug( object p_message )
    {
        s_logger.Debug( p_message );
    }

    public static void LogDebugFormat( string p_format, params object[] p_args )
    {
        s_logger.DebugFormat( p_format, p_args );
    }

    public static void LogFatal( object p_message )
    {
        s_logger.Fatal( p_message );
    }

    public static void LogFatalFormat( string p_format, params object[] p_args )
    {
        s_logger.FatalFormat( p_format, p_args );
    }

    internal static IProtocolLogger CreateProtocolLogger()
    {
        // The flag is read each time a logger is created, so only sessions built after the setting
        // changes get the new choice.
        IProtocolLogger result = AppConfig.Current() .LoggingParams.LogProtocol ? new ProtocolTraceLogger() as IProtocolLogger : new NullProtocolLogger();

        return result;
    }

    private class ProtocolTraceLogger : IProtocolLogger
    {
        public IAuthenticationSecretDetector AuthenticationSecretDetector { get; set; }

        public void LogConnect( Uri p_uri )
        {
            AppLog.LogDebug( Resources.LogStrings.ConnectedTo() + p_uri.ToString() );
        }

        public void LogClient( byte[] p_buffer, int p_offset, int p_count )
        {
           // Bytes are decoded as ASCII, so any non-ASCII byte in the exchange, such as 8-bit
           // message content, appears as '?' in the log.
           string s = Encoding.ASCII.GetString( p_buffer, p_offset, p_count );
           AppLog.LogDebug( Resources.LogStrings.ClientLinePrefix() + s );
        }

        public void LogServer( byte[] p_buffer, int p_offset, int p_count )
        {
            string s = Encoding.ASCII.GetString( p_buffer, p_offset, p_count );
            AppLog.LogDebug( Resources.LogStrings.ServerLinePrefix() + s );
        }

        /// <summary>
        /// There is nothing to release, because this logger writes through the shared log4net
        /// logger and owns no resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    internal static void LogWarningException( string p_msg, Exception p_ex )
    {
        s_logger.Warn( p_msg, p_ex );
    }
}
