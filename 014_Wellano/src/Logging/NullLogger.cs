/*
 * ILog that discards everything. Start, Log and exception logging do nothing, so no Start is
 * needed before use.
 */
using System;

namespace Wellano.Logging
{
	public sealed class NullLogger : ILog
	{
		#region ILog Members

		public void Log(in DateTime timestamp, in string source, in LogLevel level, in string message)
		{
		}

		public void Log(in string source, in Exception exception, in string message)
		{
		}

		public void Start(in DateTime startedAt)
		{
		}

		#endregion
	}
}
