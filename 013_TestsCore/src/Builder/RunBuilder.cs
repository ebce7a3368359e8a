/*
 * Records timestamped run entries for one extraction and builds a TestRunInfo pairing each entry's
 * log path, statistics and log text.
 */
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;

namespace Tests.Core.Builder;

public class RunBuilder(ValidPath extractionName)
{
    readonly List<(DateTime, RunStatistics, string)> entries = [];

    public RunBuilder WithEntry(DateTime timestamp, RunStatistics stats, string log)
    {
        entries.Add((timestamp, stats, log));
        return this;
    }

    /// <summary>
    /// Select is lazy, so WithLog runs only when Runs is enumerated, and entries added after Build
    /// still appear.
    /// </summary>
    public TestRunInfo Build() =>
        new (extractionName, entries.Select(tuple => (extractionName.WithLog(tuple.Item1), tuple.Item2, tuple.Item3)));
}

public readonly struct TestRunInfo(ValidPath extractionName, IEnumerable<(ValidLogPath, RunStatistics, string)> runs)
{
    public ValidPath ExtractionName => extractionName;
    public IEnumerable<(ValidLogPath, RunStatistics, string)> Runs => runs;
}
