using System.IO;
using Wellano.Logging;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.Monitoring;

/// <summary>
/// An interface for a store for statistics.
/// </summary>
public interface IStatisticsStore
{
    /// <summary>
    /// Creates a new run logger.
    /// </summary>
    /// <param name="extractionName"></param>
    LoggerBase NewRunLogger(ValidPath extractionName);
    
    /// <summary>
    /// Returns every run of a given extraction, if it exists.
    /// </summary>
    /// <param name="extractionName"></param>
    /// <param name="cancellationToken"></param>
    IAsyncEnumerable<Resource<ValidLogPath, RunStatistics>> TryGetAllAsync(ValidPath extractionName,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Puts a given resource into the store.
    /// </summary>
    /// <param name="stats"></param>
    /// <param name="fileMode"></param>
    /// <param name="cancellationToken"></param>
    Task PutAsync(Resource<ValidLogPath, RunStatistics> stats, FileMode fileMode,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Puts a given resource simply.
    /// </summary>
    /// <param name="extractionName"></param>
    /// <param name="dt"></param>
    /// <param name="stats"></param>
    /// <param name="fileMode"></param>
    /// <param name="cancellationToken"></param>
    Task PutAsync(ValidPath extractionName, DateTime dt, RunStatistics stats, FileMode fileMode,
        CancellationToken cancellationToken);

    /// <summary>
    /// Gets statistics for a given run.
    /// </summary>
    /// <param name="runName"></param>
    /// <param name="cancellationToken"></param>
    Task<Resource<ValidLogPath, RunStatistics>> GetAsync(ValidLogPath runName, CancellationToken cancellationToken);
    
    /// <summary>
    /// Gets statistics for a given run.
    /// </summary>
    /// <param name="extractionName"></param>
    /// <param name="runName"></param>
    /// <param name="cancellationToken"></param>
    Task<Resource<ValidLogPath, RunStatistics>> GetAsync(ValidPath extractionName, DateTime runName,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Returns statistics for a given run, if it exists.
    /// </summary>
    /// <param name="runName"></param>
    /// <param name="cancellationToken"></param>
    Task<Resource<ValidLogPath, RunStatistics>?> TryGetAsync(ValidLogPath runName,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Returns statistics for a given run, if it exists.
    /// </summary>
    /// <param name="extractionName"></param>
    /// <param name="runName"></param>
    /// <param name="cancellationToken"></param>
    Task<Resource<ValidLogPath, RunStatistics>?> TryGetAsync(ValidPath extractionName, DateTime runName,
        CancellationToken cancellationToken);

    /// <summary>
    /// Returns the latest run for the given extraction, if it exists.
    /// </summary>
    /// <param name="extractionName"></param>
    /// <param name="cancellationToken"></param>
    Task<Resource<ValidLogPath, RunStatistics>?> TryGetLatestRunAsync(ValidPath extractionName,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Gets a run log.
    /// </summary>
    /// <param name="runName"></param>
    /// <param name="cancellationToken"></param>
    Task<Resource<ValidLogPath, string>> GetRunLogAsync(ValidLogPath runName,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Lists the full names of all statistics for a given extraction, if it exists.
    /// </summary>
    /// <param name="extractionName"></param>
    IEnumerable<ValidLogPath> ListNames(ValidPath extractionName);

    /// <summary>
    /// Creates a new run for a given extraction, saves the log under the given timestamp, and returns
    /// the run statistics.
    /// </summary>
    /// <param name="extractionName"></param>
    /// <param name="startedAt"></param>
    /// <param name="webLogTimestamp"></param>
    /// <param name="cancellationToken"></param>
    Task<Resource<ValidLogPath, RunStatistics>> NewRunAsync(ValidPath extractionName,
        DateTime startedAt, DateTime? webLogTimestamp, CancellationToken cancellationToken);
}
