/*
 * Statistics store for tests that keeps nothing: writes complete at once and are discarded,
 * enumerations come back empty, and every single-run read or new run yields a fresh, empty
 * RunStatistics named after today's date, whatever the arguments. Only the run logger carries
 * state, through the start time given at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.SyntacticSugar;

namespace Tests.Core.Stores;

public class StatisticsStoreDummy : IStatisticsStore
{
    /// <summary>
    /// Not readonly because NewRunLogger passes it by ref, which a readonly field does not allow
    /// outside the constructor; any value Start writes back stays for the next logger.
    /// </summary>
    private DateTime startTime;

    public StatisticsStoreDummy(DateTime startTime)
    {
        this.startTime = startTime;
    }

    /// <summary>
    /// Returns a new console logger on each call; the extraction name is not used.
    /// </summary>
    public LoggerBase NewRunLogger(ValidPath extractionName)
    {
        var logger = new LoggerConsole();
        logger.Start(ref startTime);
        return logger;
    }

    /// <summary>
    /// Task.Yield makes the first MoveNextAsync resume asynchronously, then the sequence ends with
    /// no items; EnumeratorCancellation lets a token given through WithCancellation reach this
    /// parameter, but it is not checked.
    /// </summary>
    public async IAsyncEnumerable<Resource<ValidLogPath, RunStatistics>> TryGetAllAsync(ValidPath extractionName,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        await Task.Yield();
        yield break;
    }

    public Task PutAsync(Resource<ValidLogPath, RunStatistics> stats, FileMode fileMode,
        CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task PutAsync(ValidPath extractionName, DateTime dt, RunStatistics stats, FileMode fileMode,
        CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task<Resource<ValidLogPath, RunStatistics>> GetAsync(ValidLogPath runName,
        CancellationToken cancellationToken)
    {
        // DateTime.Today has no time part, so every call on the same day produces the same name,
        // and a call after midnight a different one.
        return Task.FromResult(ValidLogPath.FromRawName(DateTime.Today.AsPersistenceUtcString())
            .WithContent(new RunStatistics()));
    }

    public Task<Resource<ValidLogPath, RunStatistics>> GetAsync(ValidPath extractionName, DateTime runName,
        CancellationToken cancellationToken)
    {
        return Task.FromResult(ValidLogPath.FromRawName(DateTime.Today.AsPersistenceUtcString())
            .WithContent(new RunStatistics()));
    }

    public Task<Resource<ValidLogPath, RunStatistics>?> TryGetAsync(ValidLogPath runName,
        CancellationToken cancellationToken)
    {
        // Never yields null, so code paths for a missing run are not reached through this store.
        return Task.FromResult<Resource<ValidLogPath, RunStatistics>?>(ValidLogPath
            .FromRawName(DateTime.Today.AsPersistenceUtcString()).WithContent(new RunStatistics()));
    }

    public Task<Resource<ValidLogPath, RunStatistics>?> TryGetAsync(ValidPath extractionName, DateTime runName,
        CancellationToken cancellationToken)
    {
        return Task.FromResult<Resource<ValidLogPath, RunStatistics>?>(ValidLogPath
            .FromRawName(DateTime.Today.AsPersistenceUtcString()).WithContent(new RunStatistics()));
    }

    public Task<Resource<ValidLogPath, RunStatistics>?> TryGetLatestRunAsync(ValidPath extractionName,
        CancellationToken cancellationToken)
    {
        return Task.FromResult<Resource<ValidLogPath, RunStatistics>?>(ValidLogPath
            .FromRawName(DateTime.Today.AsPersistenceUtcString()).WithContent(new RunStatistics()));
    }

    /// <summary>
    /// Log content is always an empty string, whatever run is named.
    /// </summary>
    public Task<Resource<ValidLogPath, string>> GetRunLogAsync(ValidLogPath runName,
        CancellationToken cancellationToken)
    {
        return Task.FromResult(ValidLogPath.FromRawName(DateTime.Today.AsPersistenceUtcString())
            .WithContent(string.Empty));
    }

    public IEnumerable<ValidLogPath> ListNames(ValidPath extractionName) => Enumerable.Empty<ValidLogPath>();

    public Task<Resource<ValidLogPath, RunStatistics>> NewRunAsync(ValidPath extractionName, DateTime startedAt,
        DateTime? webLogTimestamp, CancellationToken cancellationToken)
    {
        return Task.FromResult(ValidLogPath.FromRawName(DateTime.Today.AsPersistenceUtcString())
            .WithContent(new RunStatistics()));
    }

    public IEnumerable<ValidPath> ListBaseNames() => throw new NotImplementedException();
}
