/*
 * Statistics store test double that holds RunStatistics in a public dictionary and throws from
 * every one of its methods. BrokenDriveExtractionPathMapping.AddWithRun fills the dictionary, and
 * BrokenDriveExtractionPathMapping.NewStatisticsStore hands out the store.
 */
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Logging;
using Tests.Core.InMemory;

namespace Tests.Core.Error;

public class BrokenDriveStatisticsStore : IStatisticsStore
{

    /// <summary>
    /// Keyed by a ValidLogPath built from the extraction name and the formatted run timestamp.
    /// </summary>
    public Dictionary<ValidLogPath, RunStatistics> Items { get; set; } = new Dictionary<ValidLogPath, RunStatistics>();

    public LoggerBase NewRunLogger(ValidPath extractionName)
        => throw new NotImplementedException();

    public IAsyncEnumerable<Resource<ValidLogPath, RunStatistics>> TryGetAllAsync(ValidPath extractionName, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    /// <summary>
    /// The method is not async, so the FileNotFoundException is thrown the moment PutAsync is
    /// called, before any Task exists. Callers see it at the call and never as a faulted task.
    /// </summary>
    public Task PutAsync(Resource<ValidLogPath, RunStatistics> stats, FileMode fileMode, CancellationToken cancellationToken)
    {
        throw new FileNotFoundException();   
    }

    public Task PutAsync(ValidPath extractionName, DateTime dt, RunStatistics stats, FileMode fileMode, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    public Task<Resource<ValidLogPath, RunStatistics>> GetAsync(ValidLogPath runName, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    public Task<Resource<ValidLogPath, RunStatistics>> GetAsync(ValidPath extractionName, DateTime runName, CancellationToken cancellationToken)
        => throw new NotImplementedException();

    /// <summary>
    /// Also throws synchronously, here a FileLoadException, so the lookup fails at the call rather
    /// than through the returned task.
    /// </summary>
    public Task<Resource<ValidLogPath, RunStatistics>?> TryGetAsync(ValidLogPath runName, CancellationToken cancellationToken)
        => throw new FileLoadException();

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
