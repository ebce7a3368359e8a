using System.IO;
using System.Runtime.CompilerServices;
using Tests.Core.Builder;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;

namespace Tests.Core.Stores;

/// <summary>
/// Run statistics and run logs of the runs a test configured (RunBuilder), held in memory; new runs
/// are added as a real store would add them.
/// </summary>
public class ConfigurableStatisticsStore : IStatisticsStore
{
    private readonly Dictionary<ValidLogPath, (RunStatistics Stats, string Log)> runs = new();

    public ConfigurableStatisticsStore(IEnumerable<TestRunInfo> infos)
    {
        foreach (var (name, stats, log) in infos.SelectMany(static i => i.Runs))
            runs[name] = (stats, log);
    }

    public LoggerBase NewRunLogger(ValidPath extractionName) => new LogDummy();

    public async IAsyncEnumerable<Resource<ValidLogPath, RunStatistics>> TryGetAllAsync(ValidPath extractionName,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        await Task.Yield();
        foreach (var name in ListNames(extractionName))
            yield return name.WithContent(runs[name].Stats);
    }

    public Task PutAsync(Resource<ValidLogPath, RunStatistics> stats, FileMode fileMode, CancellationToken cancellationToken)
    {
        var exists = runs.TryGetValue(stats.Identifier, out var old);
        if (fileMode == FileMode.CreateNew && exists)
            throw new IOException($"Run `{stats.Identifier.ToStringPath()}` exists.");
        if (fileMode is FileMode.Open or FileMode.Truncate && !exists)
            throw new FileNotFoundException($"No run `{stats.Identifier.ToStringPath()}`.");
        runs[stats.Identifier] = (stats.Content, old.Log ?? string.Empty);
        return Task.CompletedTask;
    }

    public Task PutAsync(ValidPath extractionName, DateTime dt, RunStatistics stats, FileMode fileMode, CancellationToken cancellationToken)
        => PutAsync(extractionName.WithLog(dt.ToUniversalTime()).WithContent(stats), fileMode, cancellationToken);

    public async Task<Resource<ValidLogPath, RunStatistics>> GetAsync(ValidLogPath runName, CancellationToken cancellationToken)
        => await TryGetAsync(runName, cancellationToken) ?? throw new FileNotFoundException($"No run `{runName.ToStringPath()}`.");

    public Task<Resource<ValidLogPath, RunStatistics>> GetAsync(ValidPath extractionName, DateTime runName, CancellationToken cancellationToken)
        => GetAsync(extractionName.WithLog(runName.ToUniversalTime()), cancellationToken);

    public Task<Resource<ValidLogPath, RunStatistics>?> TryGetAsync(ValidLogPath runName, CancellationToken cancellationToken)
        => Task.FromResult<Resource<ValidLogPath, RunStatistics>?>(runs.TryGetValue(runName, out var run) ? runName.WithContent(run.Stats) : null);

    public Task<Resource<ValidLogPath, RunStatistics>?> TryGetAsync(ValidPath extractionName, DateTime runName, CancellationToken cancellationToken)
        => TryGetAsync(extractionName.WithLog(runName.ToUniversalTime()), cancellationToken);

    public Task<Resource<ValidLogPath, RunStatistics>?> TryGetLatestRunAsync(ValidPath extractionName, CancellationToken cancellationToken)
    {
        var latest = ListNames(extractionName).OrderByDescending(static n => n.GetUtcDateTime()).FirstOrDefault();
        return latest is null ? Task.FromResult<Resource<ValidLogPath, RunStatistics>?>(null) : TryGetAsync(latest, cancellationToken);
    }

    public Task<Resource<ValidLogPath, string>> GetRunLogAsync(ValidLogPath runName, CancellationToken cancellationToken)
        => runs.TryGetValue(runName, out var run)
            ? Task.FromResult(runName.WithContent(run.Log))
            : throw new FileNotFoundException($"No run `{runName.ToStringPath()}`.");

    public IEnumerable<ValidLogPath> ListNames(ValidPath extractionName)
        => runs.Keys.Where(n => n.GetPath().Equals(extractionName)).ToArray();

    public async Task<Resource<ValidLogPath, RunStatistics>> NewRunAsync(ValidPath extractionName, DateTime startedAt, DateTime? webLogTimestamp, CancellationToken cancellationToken)
    {
        var stats = new RunStatistics(startedAt: startedAt, pId: Environment.ProcessId, webLogTimeStamp: webLogTimestamp, null!, null!, null!);
        var run = extractionName.WithLog(startedAt.ToUniversalTime()).WithContent(stats);
        await PutAsync(run, FileMode.CreateNew, cancellationToken);
        return run;
    }

    public IEnumerable<ValidPath> ListBaseNames() => runs.Keys.Select(static n => n.GetPath()).Distinct().ToArray();
}
