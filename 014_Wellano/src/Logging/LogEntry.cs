/*
 * Represents one log line as a start time plus an elapsed offset, a level character, a source and
 * a message, and converts it to and from text. ToString writes the elapsed time as an ISO 8601
 * duration, then the level, the source and the message. Parse reads that same fixed layout back
 * from a char segment. ReadEntriesAsync streams bytes through BytesToChars and CharsToLines and
 * parses each line it gets. Both time parts are cut to whole milliseconds, matching the three
 * fractional digits that Parse reads.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Common;
using Wellano.Common.Encoding;

namespace Wellano.Logging
{
	public sealed class LogEntry
	{
		public DateTime StartedAt { get; private set; }
		public TimeSpan Elapsed { get; private set; }
		public DateTime Timestamp => StartedAt + Elapsed;
		public LogLevel Level { get; private set; }
		public string Source { get; private set; }
		public string Message { get; private set; }

		/// <summary>
		/// Used by Parse. It copies the char segments into new strings; a missing source becomes
		/// null and a missing message becomes the empty string. Elapsed is kept as given, because
		/// Parse already builds it from whole milliseconds.
		/// </summary>
		private LogEntry(DateTime startedAt, TimeSpan elapsed, LogLevel level, ArraySegment<char>? source, ArraySegment<char>? message)
		{
			StartedAt = NormalizeStartedAt(startedAt);
			Elapsed = elapsed;
			Level = level;
			Source = source != null ? new string(source.Value.Array, source.Value.Offset, source.Value.Count) : null;
			Message = message != null ? new string(message.Value.Array, message.Value.Offset, message.Value.Count) : String.Empty;
		}

		/// <summary>
		/// Used by New. Colons in the source become spaces because Parse ends the source at the
		/// first colon. Newlines in the message become spaces so that each entry stays on one text
		/// line.
		/// </summary>
		private LogEntry(DateTime startedAt, TimeSpan elapsed, LogLevel level, string source, string message)
		{
			StartedAt = NormalizeStartedAt(startedAt);
			// remove ticks from elapsed (not done by DateTime.Subtract()
			Elapsed = new TimeSpan(elapsed.Days, elapsed.Hours, elapsed.Minutes, elapsed.Seconds, elapsed.Milliseconds);
			Level = level;
			Source = String.IsNullOrEmpty(source) ? null : source.Replace(':', ' ');
			Message = String.IsNullOrEmpty(message) ? string.Empty : message.Replace('\n', ' ');
		}

		/// <summary>
		/// A non-UTC value is converted first, and a Kind of Unspecified is treated as local by
		/// ToUniversalTime. Rebuilding the value from its fields then drops the ticks below one
		/// millisecond.
		/// </summary>
		private static DateTime NormalizeStartedAt(DateTime value)
		{
			if (value.Kind != DateTimeKind.Utc) value = value.ToUniversalTime();
			return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second, value.Millisecond, value.Kind);
		}

		/// <summary>
		/// Both times are converted to UTC before subtracting, so a local timestamp and a UTC start
		/// still give the true elapsed time.
		/// </summary>
		public static LogEntry New(DateTime startedAt, DateTime timestamp, LogLevel level, string source, string message)
		{
			var startedAtUtc = startedAt.ToUniversalTime();
			var elapsed = timestamp.ToUniversalTime() - startedAtUtc;
			return new LogEntry(startedAtUtc, elapsed, level, source, message);
		}

		public override string ToString()
		{
			var elapsed = Elapsed;
			// Days are folded into hours, so 4 days and 5 hours gives 101 and is then rejected by
			// the next line.
			var elapsedIsoHours = checked(elapsed.Days * 24 + elapsed.Hours);
			// Parse reads hours as exactly two digits, so anything above 99 could not be read
			// back.
			if (99 < elapsedIsoHours) throw new InvalidOperationException("Max. 99h supported");
			var sf = new StringFilter();
			// Layout is "{duration} {level char} {source}: {message}". A null source leaves
			// nothing between the level and the colon, and Parse turns that back into null.
			var text = String.Format(CultureInfo.InvariantCulture, "{0} {1} {2}: {3}", elapsed.ToIso8601Duration(), (char)Level, Source, sf.RemoveControlCharacters(Message));
			return text;
		}

		/// <summary>
		/// One shared instance is thrown for every parse failure.
		/// </summary>
		private static readonly ArgumentException ParseException = new ArgumentException("Cannot parse entry", "entrySegment");

		/// <summary>
		/// Returns null for an empty segment. The fixed prefix fills positions 0 to 17: PT, two
		/// hour digits, H, two minute digits, M, two second digits, a dot, three millisecond
		/// digits, S, a space, the level character, and a space. The source then runs up to the
		/// first colon, which must be followed by a space, and the message is the rest.
		/// </summary>
		public static LogEntry Parse(ArraySegment<char> entrySegment, DateTime startedAt)
		{
			var n = entrySegment.Count; if (n == 0) return null;
			if (19 > n) throw ParseException;
			var o = entrySegment.Offset;
			var a = entrySegment.Array;
			var SIGN = a[o];
			var T1 = a[o + 1];
			var h1 = a[o + 2];
			var h0 = a[o + 3];
			var M1 = a[o + 4];
			var m1 = a[o + 5];
			var m0 = a[o + 6];
			var S1 = a[o + 7];
			var s1 = a[o + 8];
			var s0 = a[o + 9];
			var DOT = a[o + 10];
			var d2 = a[o + 11];
			var d1 = a[o + 12];
			var d0 = a[o + 13];
			var LETTER = a[o + 14];
			var SP0 = a[o + 15];
			var C = a[o + 16];
			var SP1 = a[o + 17];
			if ('P' != SIGN || 'T' != T1 ||
					!h1.IsAsciiDigit() || !h0.IsAsciiDigit() || 'H' != M1 ||
					!m1.IsAsciiDigit() || !m0.IsAsciiDigit() || 'M' != S1 ||
					!s1.IsAsciiDigit() || !s0.IsAsciiDigit() || '.' != DOT ||
					!d2.IsAsciiDigit() || !d1.IsAsciiDigit() || !d0.IsAsciiDigit() || 'S' != LETTER ||
					' ' != SP0 || ' ' != SP1
				) throw ParseException;
			// Only these four level characters are accepted. Trace is not among them, so Trace
			// lines fail to parse.
			switch (C)
			{
			case (char)LogLevel.Debug:
			case (char)LogLevel.Error:
			case (char)LogLevel.Info:
			case (char)LogLevel.Warning:
				break;
			default:
				throw ParseException;
			}
			// The source starts after the 18-character prefix, and the scan stops at the first
			// colon inside the segment. If no colon is found the line is rejected.
			var sourcePos = o + 18;
			var end = o + n;
			var sourceStop = sourcePos;
			while (end > sourceStop && ':' != a[sourceStop]) sourceStop++;
			if (end == sourceStop) throw ParseException;
			if (' ' != a[sourceStop + 1]) throw ParseException;
			var msgPos = sourceStop + 2;
			// not using System.Xml.XmlConvert.ToTimeSpan() for now
			var elapsed = new TimeSpan(0,
				h1.AsciiDigitToInt() * 10 + h0.AsciiDigitToInt(),
				m1.AsciiDigitToInt() * 10 + m0.AsciiDigitToInt(),
				s1.AsciiDigitToInt() * 10 + s0.AsciiDigitToInt(),
				d2.AsciiDigitToInt() * 100 + d1.AsciiDigitToInt() * 10 + d0.AsciiDigitToInt());
			var logLevel = (LogLevel)C;
			var sourceLength = sourceStop - sourcePos;
			// An empty source or message becomes null, and the constructor then maps it to a null
			// source or an empty message.
			var sourceSegment = 0 < sourceLength ? new ArraySegment<char>(a, sourcePos, sourceLength) : (ArraySegment<char>?)null;
			var messageLength = end - msgPos;
			var messageSegment = 0 < messageLength ? new ArraySegment<char>(a, msgPos, messageLength) : (ArraySegment<char>?)null;
			return new LogEntry(startedAt, elapsed, logLevel, sourceSegment, messageSegment);
		}

		/// <summary>
		/// Reads the stream in 64 KiB chunks and decodes them to chars. Each line from SplitCrLf is
		/// parsed and passed to processEntry, and since Parse returns null for an empty line,
		/// processEntry can receive null. Cancellation is checked on each read and on each line.
		/// </summary>
		public static async Task ReadEntriesAsync(Stream stream, DateTime startedAt, Action<LogEntry> processEntry, CancellationToken cancellationToken)
		{
			const int bufferLength = 64 * 1024;
			var bytes = new byte[bufferLength];
			var bytesToChars = new BytesToChars(bufferLength * 16);
			var charsToLines = new CharsToLines();
			while (true)
			{
				var lenTotal = await stream.ReadAsync(bytes, 0, bufferLength, cancellationToken);
				// A read of zero bytes marks the end of the stream.
				if (0 == lenTotal) break;
				var charSegment = bytesToChars.Decode(new ArraySegment<byte>(bytes, 0, lenTotal));
				foreach (var logLineSegment in charsToLines.SplitCrLf(charSegment))
				{
					if (0 == charSegment.Count) continue;     // chars not yet decoded, requesting more with bytesToChars.Decode()
					cancellationToken.ThrowIfCancellationRequested();
					processEntry(Parse(logLineSegment, startedAt));
				}
			}
			// A last line without a trailing line break is only released by Flush, after the
			// stream ends.
			ArraySegment<char>? toCharsFinal = charsToLines.Flush();
			if (toCharsFinal.HasValue) processEntry(Parse(toCharsFinal.Value, startedAt));
		}
	}
}
