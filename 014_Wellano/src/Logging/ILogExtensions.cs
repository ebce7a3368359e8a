using System;

namespace Wellano.Logging
{
	public static class ILogExtensions
	{
		/// <summary>
		/// Starting stamps the log with the current UTC time, used as the base for elapsed offsets.
		/// </summary>
		public static void StartNow(this ILog log)
		{
			var utcNow = DateTime.UtcNow;
			log.Start(utcNow);
		}

		public static LogWithSource WithSource(this ILog log, in string source) => new LogWithSource(log, source);
	}
}
