/*
 * Adds shorthand calls to any ILog that stamp the current UTC time. They start the log, write
 * Error or Warning entries, or bind a fixed source into a LogWithSource.
 */
using System;

namespace Wellano.Logging
{
	public static class ILogExtensions
	{
		public static void StartNow(this ILog log)
		{
			var utcNow = DateTime.UtcNow;
			log.Start(utcNow);
		}

		public static void Error(this ILog log, string source, string message) => log.Log(DateTime.UtcNow, source, LogLevel.Error, message);

		public static void StaticWarn(this ILog log, string source, string message) => log.Log(DateTime.UtcNow, source, LogLevel.Warning, message);

		public static LogWithSource WithSource(this ILog log, in string source) => new LogWithSource(log, source);
	}
}
