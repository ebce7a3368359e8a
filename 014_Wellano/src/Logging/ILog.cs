/*
 * Accepts log entries either with an explicit time and level or with an exception, and Start
 * records when logging began.
 */
using System;

namespace Wellano.Logging
{
	public interface ILog
	{
		void Log(in DateTime timestamp, in string source, in LogLevel level, in string message);

		void Log(in string source, in Exception exception, in string message);

		void Start(in DateTime startedAt);
	}
}
