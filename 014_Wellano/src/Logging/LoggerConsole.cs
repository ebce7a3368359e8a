/*
 * Logger that writes each formatted entry as one line to standard error.
 */
using System;

namespace Wellano.Logging
{
	public sealed class LoggerConsole : LoggerBase
	{
		protected internal override void AppendUnchecked(in LogEntry entry)
		{
			Console.Error.WriteLine(entry.ToString());
		}
	}
}
