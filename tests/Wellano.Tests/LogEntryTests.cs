using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Wellano.Logging;

namespace Wellano.Tests;

public class LogEntryTests
{
    [Fact]
    public async System.Threading.Tasks.Task EntriesOfEveryLevelReadBack()
    {
        var lines = new StringBuilder();
        // Entries are joined with CRLF, as in a log file.
        var logger = new LoggerCustom(entry => lines.Append(entry).Append("\r\n"));
        var startedAt = DateTime.UtcNow;
        logger.Start(startedAt);
        var log = logger.WithSource("src");
        log.Log(LogLevel.Trace, $"trace");
        log.Log(LogLevel.Wrn, $"two\nlines");
        log.Err($"failed");

        var read = new List<LogEntry>();
        // The callback can receive null; only real entries are kept.
        await LogEntry.ReadEntriesAsync(new MemoryStream(Encoding.UTF8.GetBytes(lines.ToString())), startedAt, e => { if (e != null) read.Add(e); }, CancellationToken.None);

        // The two-line warning reads back as two entries of the same level, and Trace reads back
        // as Debug.
        Assert.Equal(new[] { "trace", "two", "lines", "failed" }, read.ConvertAll(e => e.Message));
        Assert.Equal(new[] { LogLevel.Debug, LogLevel.Warning, LogLevel.Warning, LogLevel.Error }, read.ConvertAll(e => e.Level));
        Assert.All(read, e => Assert.Equal("src", e.Source));
    }
}
