using System;
using log4net;

/// <summary>
/// The program's log, written through log4net as configured by LogConfigurator.
/// </summary>
public static class Logger
{
	private static readonly ILog s_log = LogManager.GetLogger(typeof(Logger));

	public static void Error(string message)
	{
		s_log.Error(message);
	}

	public static void Error(string message, Exception exception)
	{
		s_log.Error(message, exception);
	}

	public static void LogError(string format, object[] args)
	{
		s_log.ErrorFormat(format, args);
	}

	public static void Info(string message)
	{
		s_log.Info(message);
	}
}
