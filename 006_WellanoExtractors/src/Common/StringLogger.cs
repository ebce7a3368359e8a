/*
 * Logger that appends each entry's text as a new line to a caller-supplied StringBuilder. It
 * requires the builder and skips null entries.
 */
using System.Text;
using Wellano.Logging;

namespace Wellano.Extractors.Common;

public class StringLogger : LoggerBase
{
	private readonly StringBuilder logBuilder;
	public StringLogger(StringBuilder logBuilder)
	{
		this.logBuilder = logBuilder ??
		                  throw new ArgumentNullException(nameof(logBuilder));
	}
	protected override void AppendUnchecked(in LogEntry entry)
	{
		if (entry == null) {
			return;
		}
		logBuilder.AppendLine(entry.ToString());
	}
}
