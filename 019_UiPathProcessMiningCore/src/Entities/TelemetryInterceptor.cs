/*
 * Times how long each database connection takes to open and reports opens slower than a
 * millisecond threshold to a telemetry service. The opening hooks start a stopwatch keyed by the
 * connection, and the opened hooks pass it to LogConnectionTime, which stops it and reports it.
 * The sync and async hooks share one table.
 */
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.Services.Telemetry;

namespace UiPath.ProcessMining.Core.Entities;

public class TelemetryInterceptor(
    ITelemetryService telemetryService,
    ILogger<MetadataDbContext> logger,
    int durationTreshold)
    : IDbConnectionInterceptor
{
    /// <summary>
    /// ConditionalWeakTable ties each stopwatch to its connection object without keeping the
    /// connection alive, so entries go away once the connection is collected.
    /// </summary>
    private readonly ConditionalWeakTable<DbConnection, Stopwatch> _stopwatches = [];

    public InterceptionResult ConnectionOpening(
        DbConnection connection,
        ConnectionEventData eventData,
        InterceptionResult result)
    {
        // AddOrUpdate replaces a stopwatch left from an earlier open of the same connection, so a
        // reopen restarts the timing.
        _stopwatches.AddOrUpdate(connection, Stopwatch.StartNew());
        return result;
    }

    public ValueTask<InterceptionResult> ConnectionOpeningAsync(DbConnection connection,
        ConnectionEventData eventData,
        InterceptionResult result,
        CancellationToken cancellationToken = new())
    {
        _stopwatches.AddOrUpdate(connection, Stopwatch.StartNew());
        return ValueTask.FromResult(result);
    }

    public void LogConnectionTime(DbConnection connection, Guid connectionId)
    {
        if (_stopwatches.TryGetValue(connection, out var stopwatch))
        {
            stopwatch.Stop();
            // The comparison is strict: with a threshold of 100, an open taking exactly 100 ms is
            // not tracked, while one taking 100.5 ms is.
            if(telemetryService != null && stopwatch.Elapsed.TotalMilliseconds > durationTreshold)
                telemetryService.TrackConnectionOpen(stopwatch.Elapsed, connectionId);
        }
        else
        {
            // Reached when an opened event arrives for a connection that had no opening event
            // recorded here.
            logger?.MissingTelemetryForMetadataDb();
        }
    }

    public void ConnectionOpened(DbConnection connection, ConnectionEndEventData eventData)
    {
        LogConnectionTime(connection, eventData.ConnectionId);
    }

    public Task ConnectionOpenedAsync(DbConnection connection, ConnectionEndEventData eventData, CancellationToken cancellationToken = new CancellationToken())
    {
        LogConnectionTime(connection, eventData.ConnectionId);
        return Task.CompletedTask;
    }
}
