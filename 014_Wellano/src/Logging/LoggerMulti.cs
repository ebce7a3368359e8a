/*
 * Fans each entry out to child loggers in enumeration order, and starts itself and each child with
 * the same time. Children get entries through AppendUnchecked, skipping their own lock and line
 * splitting.
 */
using System;
using System.Collections.Generic;

namespace Wellano.Logging
{
	public class LoggerMulti : LoggerBase
	{
		private readonly IEnumerable<LoggerBase> loggers;

		public LoggerMulti(IEnumerable<LoggerBase> loggers)
		{
			this.loggers = loggers ?? throw new ArgumentNullException(nameof(loggers));
		}

		protected internal override void AppendUnchecked(in LogEntry entry)
		{
			foreach (var logger in loggers)
			{
				logger.AppendUnchecked(entry);
			}
		}

		public override void Start(in DateTime startedAt)
		{
			base.Start(in startedAt);
			foreach (var o in loggers)
				o.Start(startedAt);
		}
	}
}
