/*
 * In-memory statistics store for tests, backed by a public dictionary that
 * InMemoryExtractionPathMappings.AddWithRun seeds. Only TryGetAsync by run name and PutAsync of a
 * Resource work. Lookups read the dictionary, updates overwrite existing entries, and every other
 * member throws NotImplementedException.
 */
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Logging;

namespace Tests.Core.InMemory;

public class InMemoryStatisticsStore : IStatisticsStore
{

    public Dictionary<ValidLogPath, RunStatistics> Items { get; set; } = new Dictionary<ValidLogPath, RunStatistics>();

    public LoggerBase NewRunLogger(ValidPath extractionName)
        => throw new NotImplementedException();

    public IAsyncEnumerable<Resource<ValidLogPath, RunStatistics>> TryGetAllAsync(ValidPath extractionName, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    public Task PutAsync(Resource<ValidLogPath, RunStatistics> stats, FileMode fileMode, CancellationToken cancellationToken)
    {
        // Only replaces the statistics of a run already in Items, and fileMode is ignored. Because
        // the method is not async, an unknown identifier throws NotSupportedException at the call
        // itself.
        if (this.Items.ContainsKey(stats.Identifier))
            this.Items[stats.Identifier] = stats.Content;            
        else 
            throw new NotSupportedException();   
        return Task.CompletedTask;
    }

    public Task PutAsync(ValidPath extractionName, DateTime dt, RunStatistics stats, FileMode fileMode, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    public Task<Resource<ValidLogPath, RunStatistics>> GetAsync(ValidLogPath runName, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    public Task<Resource<ValidLogPath, RunStatistics>> GetAsync(ValidPath extractionName, DateTime runName, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    public async Task<Resource<ValidLogPath, RunStatistics>?> TryGetAsync(ValidLogPath runName, CancellationToken cancellationToken)
    {
        // A zero delay completes at once unless the token is already cancelled, in which case the
        // await throws TaskCanceledException. This is the method's only cancellation check.
        await Task.Delay(0, cancellationToken);
        // A run that is not in Items returns null instead of throwing.
        if (this.Items.TryGetValue(runName, out RunStatistics? stats))
            return new Resource<ValidLogPath, RunStatistics>(runName, stats);
        else
            return null;
    }

    public Task<Resource<ValidLogPath, RunStatistics>?> TryGetAsync(ValidPath extractionName, DateTime runName, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    public Task<Resource<ValidLogPath, RunStatistics>?> TryGetLatestRunAsync(ValidPath extractionName, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    public Task<Resource<ValidLogPath, string>> GetRunLogAsync(ValidLogPath runName, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    public IEnumerable<ValidLogPath> ListNames(ValidPath extractionName)
        => throw new NotImplementedException();

    public Task<Resource<ValidLogPath, RunStatistics>> NewRunAsync(ValidPath extractionName, DateTime startedAt, DateTime? webLogTimestamp, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    public IEnumerable<ValidPath> ListBaseNames()
        => throw new NotImplementedException();
}
