/*
 * Writes entries as UTF-8 lines without a byte order mark to a file in a fixed absolute directory,
 * named from the UTC start time in the persistence format plus ".log". Start opens or appends to
 * the file for its start time. When the start changes it first closes the old file, so a restart
 * from LoggerMultiSplitting moves writing to a new file. StartWithNewFile instead requires a file
 * that does not exist yet. Every entry is flushed at once, and Dispose closes the writer and the
 * stream.
 */
using System;
using System.Globalization;
using System.IO;
using Wellano.Common;
using Wellano.Common.Encoding;
using Wellano.SyntacticSugar;

namespace Wellano.Logging
{
	public class LoggerTextFile : LoggerBase, IDisposable
	{
		private readonly string directory;
		private FileStream fileStream;
		private StreamWriter writer;

		public LoggerTextFile(string directory)
		{
			if (!Path.IsPathRooted(directory)) throw new ArgumentException("must be an absolute path", nameof(directory));
			this.directory = directory;
		}

		private string ToPath(DateTime timestamp)
		{
			// The quoted '.log' is a literal inside the format string. The format carries
			// milliseconds, which matches the floored start time.
			var filename = timestamp.ToString(DateTimeExtensions.UtcPersistenceFormat + "'.log'", CultureInfo.InvariantCulture);
			var path = Path.Combine(directory, filename);
			return path;
		}

		private void OpenAppend(string path)
		{
			fileStream = IoHelper.OpenFileRetryAppend(path, FileShare.Read);
			writer = new StreamWriter(fileStream, Utf8NoPreamble.Instance);
		}

		public override void Start(in DateTime startedAt)
		{
			var oldStartedAt = UtcStartedAt;
			base.Start(startedAt);
			if (fileStream != null)
			{
				// Same start as before, so keep writing the open file.
				if (UtcStartedAt == oldStartedAt) return;
				CloseFile(); // due to date change
			}
			var path = ToPath(UtcStartedAt);
			OpenAppend(path);
		}

		public void StartWithNewFile()
		{
			var utcNow = DateTime.UtcNow;
			// CreateNew throws when the name already exists. The filter catches only that case,
			// moves the time ahead by 1 ms and tries again until a file opens.
			while (fileStream == null)
			{
				// Fail if exists (and don't overwrite): Lowers the risk of overwriting a just-switched previous non-abandoned log file.
				try
				{
					IoHelper.EnsureDirectoryExistence(ToPath(utcNow), FileMode.CreateNew);
					fileStream = File.Open(ToPath(utcNow), FileMode.CreateNew, FileAccess.Write, FileShare.Read);
				}
				catch (IOException ex) when (ex.IsErrorFileExists())
				{
					// Micro-step if next is the same name. Unavoidable, because of normalized milliseconds on start. But shifting them away from zero.
					utcNow = utcNow.AddMilliseconds(1d);
				}
			}
			// The start is set from the time that actually produced a file, so the file name and
			// the elapsed times agree.
			base.Start(utcNow);
			writer = new StreamWriter(fileStream, Utf8NoPreamble.Instance);
		}

		protected internal override void AppendUnchecked(in LogEntry entry)
		{
			writer.WriteLine(entry.ToString());
			// Flushing after each line keeps the file current for readers at the cost of one write
			// per entry.
			writer.Flush();
		}

		protected void CloseFile()
		{
			writer?.Dispose(); // closes fileStream
			writer = null;
			// Disposing the stream a second time after the writer is harmless, and clearing both
			// fields lets Start open a new file.
			fileStream?.Dispose();
			fileStream = null;
		}

		#region IDisposable Members

		public void Dispose()
		{
			CloseFile();
		}

		#endregion
	}
}
