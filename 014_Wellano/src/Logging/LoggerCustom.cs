/*
 * Logger that hands each entry to a callback given by the caller; the callback runs under the base
 * lock. A null callback is rejected.
 */
using System;

namespace Wellano.Logging
{
	public sealed class LoggerCustom : LoggerBase
	{
		private readonly Action<LogEntry> append;

		public LoggerCustom(Action<LogEntry> append)
		{
			this.append = append ?? throw new ArgumentNullException(nameof(append));
		}

		protected internal override void AppendUnchecked(in LogEntry entry) => append.Invoke(entry);
	}
}
