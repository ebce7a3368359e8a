/*
 * Pairs an ILog with a fixed source so that callers need not repeat it. Each shorthand stamps
 * DateTime.UtcNow and formats with the invariant culture. The exception overloads go through
 * ILog.Log(source, exception, message), and Deconstruct hands back both parts.
 */
using System;
using System.Globalization;

namespace Wellano.Logging
{
	public readonly struct LogWithSource
	{
		private readonly ILog log;
		private readonly string source;

		public ILog WithoutSource => log;

		public LogWithSource(in ILog log, in string source)
		{
			this.log = log;
			this.source = source;
		}

		#region Convenience shorthands

		/// <summary>
		/// This is the composite-format path that only Trace uses. string.Format throws
		/// FormatException when a placeholder index has no matching argument.
		/// </summary>
		public void FormatAndLog(in LogLevel level, in string message, params object[] args) => log.Log(DateTime.UtcNow, source, level, string.Format(CultureInfo.InvariantCulture, message, args));
		/// <summary>
		/// Interpolated messages are rendered with FormattableString.Invariant, so numbers and
		/// dates do not depend on the current culture.
		/// </summary>
		public void Log(in LogLevel level, in FormattableString message) => log.Log(DateTime.UtcNow, source, level, FormattableString.Invariant(message));
		public void Trace(in string message, params object[] args) => FormatAndLog(LogLevel.Trace, message, args);
		public void Debug(in FormattableString message) => Log(LogLevel.Debug, message);
		public void Inform(in FormattableString message) => Log(LogLevel.Info, message);
		public void Warn(in FormattableString message) => Log(LogLevel.Warning, message);
		public void Err(in FormattableString message) => Log(LogLevel.Error, message);
		public void Err(in FormattableString message, Exception exception) => log.Log(source, exception, FormattableString.Invariant(message));
		/// <summary>
		/// The empty message makes LoggerBase write the exception's type name as its Error line.
		/// </summary>
		public void Err(Exception exception) => log.Log(source, exception, string.Empty);

		#endregion

		public void Deconstruct(out ILog logger, out string logSource)
		{
			logger = log;
			logSource = source;
		}
	}
}
