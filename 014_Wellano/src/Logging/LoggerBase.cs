/*
 * Base for loggers that turns Log calls into LogEntry objects timed against a start time and hands
 * each one to the subclass's AppendUnchecked. Start must be called first: it floors the start to
 * whole UTC milliseconds, and NewEntry throws until then. Messages are split at CRLF or LF into
 * one entry per line. All appends from one call run under a single lock, so the lines of
 * concurrent calls on the same instance do not interleave.
 */
using System;
using System.Collections.Generic;

namespace Wellano.Logging
{
	public abstract class LoggerBase : ILog
	{
		/// <summary>
		/// "\r\n" is listed first so that a CRLF pair is removed as one separator rather than
		/// leaving a trailing '\r'.
		/// </summary>
		protected static readonly string[] LineSeparators = new string[] { "\r\n", "\n" };
		private readonly object appendLock = new object();
		private bool hasBeenStarted;

		public DateTime UtcStartedAt { get; protected set; }

		protected LoggerBase() { }

		/// <summary>
		/// Called by Log with appendLock held, and by LoggerMulti for its children.
		/// </summary>
		protected internal abstract void AppendUnchecked(in LogEntry entry);

		/// <summary>
		/// Example: with 10,000 ticks per millisecond, 25,007 ticks become 20,000. Non-UTC kinds
		/// are rejected.
		/// </summary>
		public static DateTime MillisecondsFloorUtc(in DateTime utc)
		{
			const int utcKind = (int)DateTimeKind.Utc;
			if (utcKind != (int)utc.Kind) throw new ArgumentOutOfRangeException(nameof(utc), "DateTimeKind.Utc required for calculation");
			const long m = TimeSpan.TicksPerMillisecond;
			return new DateTime(checked(m * (utc.Ticks / m)), DateTimeKind.Utc);
		}

		public virtual void Start(in DateTime startedAt)
		{
			var startedAtUtc = startedAt.ToUniversalTime();
			UtcStartedAt = MillisecondsFloorUtc(startedAtUtc);
			hasBeenStarted = true;
		}

		protected virtual LogEntry NewEntry(in DateTime utcTimestamp, in LogLevel level, in string source, in string message)
		{
			if (!hasBeenStarted) throw new InvalidOperationException("Logger hasn't been started yet'");
			var entry = LogEntry.New(UtcStartedAt, utcTimestamp, level, source, message);
			return entry;
		}

		/// <summary>
		/// Lazy iterator, so NewEntry runs during the caller's foreach inside the lock. Empty lines
		/// are kept: "a\n\nb" gives three entries, and the middle one has an empty message.
		/// </summary>
		protected IEnumerable<LogEntry> SplitMessage(string source, string message, DateTime utcTimestamp, LogLevel level)
		{
			var lines = message.Split(LineSeparators, StringSplitOptions.None);
			foreach (var line in lines)
				yield return NewEntry(utcTimestamp, level, source, line);
		}

		#region Interface ILog

		void ILog.Log(in DateTime timestamp, in string source, in LogLevel level, in string message) => Log(timestamp, source, level, message);

		public void Log(in DateTime timestamp, in string source, in LogLevel level, in string message)
		{
			// A null or empty message writes nothing at all.
			if (string.IsNullOrEmpty(message)) return;
			lock (appendLock)
			{
				var utcTimestamp = timestamp.ToUniversalTime();
				foreach (var item in SplitMessage(source, message, utcTimestamp, level))
					AppendUnchecked(item);
			}
		}

		void ILog.Log(in string source, in Exception exception, in string message) => Log(source, exception, message);

		public void Log(in string source, in Exception exception, in string message)
		{
			// A null exception throws, while a null or empty message is allowed.
			if (exception == null) throw new ArgumentNullException(nameof(exception));
			var firstLineProvided = !String.IsNullOrEmpty(message);
			lock (appendLock)
			{
				// A single timestamp is shared by every line of the message and of the exception
				// text.
				var utc = DateTime.UtcNow;
				if (firstLineProvided)
				{
					foreach (var item in SplitMessage(source, message, utc, LogLevel.Error))
						AppendUnchecked(item);
				}
				else
				{
					// Add compact entry as placeholder
					var entry = NewEntry(utc, LogLevel.Error, source, exception.GetType().FullName);
					AppendUnchecked(entry);
				}
				// The full exception text, including any stack trace, follows as Debug lines.
				foreach (var item in SplitMessage(source, exception.ToString(), utc, LogLevel.Debug))
					AppendUnchecked(item);
			}
		}

		#endregion
	}
}
