/*
 * Restarts the log when an entry is 24 hours or more past the start, moving the start forward by
 * whole days so that elapsed times stay below 24 hours.
 */
using System;
using System.Collections.Generic;

namespace Wellano.Logging
{
	public sealed class LoggerMultiSplitting : LoggerMulti
	{
		// make callers aware of a 24h background session reset
		public const int ElapsedSecondsMax = /* 24h */ 86400;

		public LoggerMultiSplitting(IEnumerable<LoggerBase> loggers) : base(loggers)
		{ }

		protected override LogEntry NewEntry(in DateTime utcTimestamp, in LogLevel level, in string source, in string message)
		{
			#region Handle re-initialisation of log after 24 hours

			var elapsedTimeSpan = utcTimestamp - UtcStartedAt;
			var elapsedSeconds = elapsedTimeSpan.TotalSeconds;
			if (ElapsedSecondsMax /* 24h */ <= elapsedSeconds)
			{
				// Example: 50 hours elapsed is 180,000 seconds, which is 2 whole periods of 86,400
				// seconds. The start moves 48 hours ahead and the entry shows 2 hours. Start also
				// restarts each child.
				var newStartedAt = UtcStartedAt.AddSeconds(checked(ElapsedSecondsMax * (int)(elapsedSeconds / ElapsedSecondsMax)));
				Start(in newStartedAt);
			}

			#endregion

			return base.NewEntry(utcTimestamp, level, source, message);
		}
	}
}
