/*
 * Measures transaction timings and reports those above a millisecond threshold to a telemetry
 * service. Starting a transaction is timed per connection: the starting hooks start a stopwatch
 * keyed by the connection and the started hooks stop it. Commit and rollback are timed per
 * transaction object: the committing and rolling-back hooks start a stopwatch keyed by the
 * transaction, and the committed and rolled-back hooks stop it. Every measurement goes through
 * TrackTransactionStepTime with a state label naming the hook, which is how the steps and their
 * sync and async variants are told apart.
 */
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.Services.Telemetry;

namespace UiPath.ProcessMining.Core.Entities;

public class TelemetryTransactionInterceptor(
    ITelemetryService telemetryService,
    ILogger<MetadataDbContext> logger,
    int durationTreshold)
    : IDbTransactionInterceptor
{
    /// <summary>
    /// Shared by commit and rollback timing, so one entry per transaction; a later committing or
    /// rolling-back hook overwrites the earlier stopwatch.
    /// </summary>
    private readonly ConditionalWeakTable<DbTransaction, Stopwatch> _transactionStopwatches = [];
    /// <summary>
    /// Keyed by connection because no transaction object exists yet when the starting hooks run.
    /// </summary>
    private readonly ConditionalWeakTable<DbConnection, Stopwatch> _connectionStopwatches = [];

    public InterceptionResult<DbTransaction> TransactionStarting(
        DbConnection connection,
        TransactionStartingEventData eventData,
        InterceptionResult<DbTransaction> result)
    {
        // Restarts timing if this connection still holds a stopwatch from an earlier transaction.
        _connectionStopwatches.AddOrUpdate(connection, Stopwatch.StartNew());
        return result;
    }

    public ValueTask<InterceptionResult<DbTransaction>> TransactionStartingAsync(
        DbConnection connection,
        TransactionStartingEventData eventData,
        InterceptionResult<DbTransaction> result,
        CancellationToken cancellationToken = default)
    {
        _connectionStopwatches.AddOrUpdate(connection, Stopwatch.StartNew());
        return ValueTask.FromResult(result);
    }

    public DbTransaction TransactionStarted(
        DbConnection connection,
        TransactionEndEventData eventData,
        DbTransaction result)
    {
        // The fixed label distinguishes this sync path from the async one, which reports
        // StartedAsync.
        LogConnectionTime(connection, "Started");
        return result;
    }

    public ValueTask<DbTransaction> TransactionStartedAsync(
        DbConnection connection,
        TransactionEndEventData eventData,
        DbTransaction result,
        CancellationToken cancellationToken = default)
    {
        LogConnectionTime(connection, "StartedAsync");
        return ValueTask.FromResult(result);
    }

    public InterceptionResult TransactionCommitting(
        DbTransaction transaction,
        TransactionEventData eventData,
        InterceptionResult result)
    {
        // Timing starts just before the commit runs and stops in the committed hook, so the
        // reported time covers the commit call only.
        _transactionStopwatches.AddOrUpdate(transaction, Stopwatch.StartNew());
        return result;
    }

    public ValueTask<InterceptionResult> TransactionCommittingAsync(
        DbTransaction transaction,
        TransactionEventData eventData,
        InterceptionResult result,
        CancellationToken cancellationToken = default)
    {
        _transactionStopwatches.AddOrUpdate(transaction, Stopwatch.StartNew());
        return ValueTask.FromResult(result);
    }

    public void TransactionCommitted(
        DbTransaction transaction,
        TransactionEndEventData eventData)
    {
        LogTransactionTime(transaction, "Committed");
    }

    public Task TransactionCommittedAsync(
        DbTransaction transaction,
        TransactionEndEventData eventData,
        CancellationToken cancellationToken = default)
    {
        LogTransactionTime(transaction, "CommittedAsync");
        return Task.CompletedTask;
    }

    public InterceptionResult TransactionRollingBack(
        DbTransaction transaction,
        TransactionEventData eventData,
        InterceptionResult result)
    {
        // Uses the same table as commit; a stopwatch already stored for this transaction is
        // replaced, so the rolled-back report times the rollback alone.
        _transactionStopwatches.AddOrUpdate(transaction, Stopwatch.StartNew());
        return result;
    }

    public ValueTask<InterceptionResult> TransactionRollingBackAsync(
        DbTransaction transaction,
        TransactionEventData eventData,
        InterceptionResult result,
        CancellationToken cancellationToken = default)
    {
        _transactionStopwatches.AddOrUpdate(transaction, Stopwatch.StartNew());
        return ValueTask.FromResult(result);
    }

    public void TransactionRolledBack(
        DbTransaction transaction,
        TransactionEndEventData eventData)
    {
        LogTransactionTime(transaction, "RolledBack");
    }

    public Task TransactionRolledBackAsync(
        DbTransaction transaction,
        TransactionEndEventData eventData,
        CancellationToken cancellationToken = default)
    {
        LogTransactionTime(transaction, "RolledBackAsync");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Stops the stopwatch stored for the transaction and reports it when above the threshold, or
    /// logs a missing entry instead. Entries are not removed here and stay until the transaction is
    /// collected.
    /// </summary>
    private void LogTransactionTime(DbTransaction transaction, string state)
    {
        if (_transactionStopwatches.TryGetValue(transaction, out var stopwatch))
        {
            stopwatch.Stop();
            // With a threshold of 0, any step taking more than 0 ms is reported; a negative
            // threshold reports every step.
            if(telemetryService != null && stopwatch.Elapsed.TotalMilliseconds > durationTreshold)
                telemetryService.TrackTransactionStepTime(stopwatch.Elapsed, state);
        }
        else
        {
            logger?.MissingTelemetryForMetadataDb();
        }
    }

    /// <summary>
    /// Works like LogTransactionTime but reads the connection table, so it measures transaction
    /// start; its reports reach the same telemetry method and differ only by state.
    /// </summary>
    private void LogConnectionTime(DbConnection connection, string state)
    {
        if (_connectionStopwatches.TryGetValue(connection, out var stopwatch))
        {
            stopwatch.Stop();
            if (telemetryService != null && stopwatch.Elapsed.TotalMilliseconds > durationTreshold)
                telemetryService.TrackTransactionStepTime(stopwatch.Elapsed, state);
        }
        else
        {
            logger?.MissingTelemetryForMetadataDb();
        }
    }
}
