/*
 * Runs caller work inside a database transaction on the injected EF context and reports telemetry
 * for the action and for the transaction's duration. The _isolationLevel field marks a transaction
 * already open through this instance. A nested call joins that transaction when it asks for the
 * same isolation level and throws when it asks for a different one. An outer call wraps everything
 * in the context's execution strategy, opens the transaction, runs the action, commits, and clears
 * the marker afterwards.
 */
using System.Data;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.Services.Telemetry;

namespace UiPath.ProcessMining.Core.Services.TransactionDurationTracker;

public class TransactionDurationTrackerService(
    ITelemetryService telemetryService,
    TimeProvider timeProvider,
    ILogger<TransactionDurationTrackerService> logger,
    MetadataDbContext dbContext) : ITransactionDurationTrackerService
{
    /// <summary>
    /// Null when no transaction is open through this instance; otherwise it holds the outer call's
    /// level for that call's whole run, so calls made from inside the action can tell they are
    /// nested.
    /// </summary>
    private IsolationLevel? _isolationLevel;

    public async Task ExecuteInTransactionAsync(
        Func<CancellationToken, Task> action,
        IsolationLevel isolationLevel = IsolationLevel.Serializable,
        CancellationToken cancellationToken = default,
        [System.Runtime.CompilerServices.CallerMemberName] string memberName = "",
        [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "",
        [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
    {
        // Adapts the void action to the generic form by returning a dummy 0, so both overloads
        // share one implementation.
        await ExecuteInTransactionAsyncImpl<int>(async c =>
            {
                await action(c);
                return 0;
            }, isolationLevel, memberName, sourceFilePath, sourceLineNumber, cancellationToken);
    }

    public async Task<T> ExecuteInTransactionAsync<T>(
        Func<CancellationToken, Task<T>> action,
        IsolationLevel isolationLevel = IsolationLevel.Serializable,
        CancellationToken cancellationToken = default,
        [System.Runtime.CompilerServices.CallerMemberName] string memberName = "",
        [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "",
        [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
    {
        return await ExecuteInTransactionAsyncImpl(
            action,
            isolationLevel,
            memberName,
            sourceFilePath,
            sourceLineNumber,
            cancellationToken);
    }

    private async Task<T> ExecuteInTransactionAsyncImpl<T>(
        Func<CancellationToken, Task<T>> action,
        IsolationLevel isolationLevel,
        string memberName,
        string sourceFilePath,
        int sourceLineNumber,
        CancellationToken cancellationToken)
    {
        // For example, an outer Serializable call whose action asks for ReadCommitted fails here
        // before that inner action runs.
        if (_isolationLevel is not null && _isolationLevel != isolationLevel)
        {
            throw new InvalidOperationException($"Requested IsolationLevel '{isolationLevel}' does not match the IsolationLevel '{_isolationLevel}' for the current transaction.");
        }
        // A nested call opens no new transaction and records no duration. Its exception is logged
        // here and, if the outer action does not catch it, logged again by the outer call, which
        // then never reaches its commit.
        if (_isolationLevel is not null)
        {
            // transaction is already ongoing, no need to create a new transaction
            try
            {
                return await telemetryService.TrackOperationAsync(
                    "ExecuteInTransactionAsync:Action",
                    () => action(cancellationToken),
                    memberName,
                    sourceFilePath,
                    sourceLineNumber);
            }
            catch (Exception ex)
            {
                logger.TransactionFailed(ex, $"{sourceFilePath}({sourceLineNumber}): {memberName}()");
                throw;
            }
        }
        // Set before the execution strategy runs, so nested calls made by the action already see
        // it.
        _isolationLevel = isolationLevel;
        try
        {
            // A retrying execution strategy can run this delegate more than once. Each attempt
            // opens a new transaction and runs the action again, so the action must tolerate being
            // repeated.
            return await dbContext.Database.CreateExecutionStrategy().ExecuteAsync(
                async cancellationToken => await telemetryService.TrackOperationAsync(
                    "ExecuteInTransactionAsync:Transaction",
                    () => ExecuteInTransactionAsyncCore(),
                    memberName,
                    sourceFilePath,
                    sourceLineNumber),
                cancellationToken);
        }
        catch (Exception ex)
        {
            logger.TransactionFailed(ex, $"{sourceFilePath}({sourceLineNumber}): {memberName}()");
            throw;
        }
        finally
        {
            // Cleared in finally so that a failed transaction does not make later calls on this
            // instance look nested.
            _isolationLevel = null;
        }

        // Runs once per execution-strategy attempt and owns that attempt's transaction.
        async Task<T> ExecuteInTransactionAsyncCore()
        {
            // Timing starts before the transaction opens, so the reported duration covers opening,
            // the action and the commit.
            var startTime = timeProvider.GetTimestamp();
            var isCommitted = false;
            try
            {
                await using var transaction = await dbContext.Database.BeginTransactionAsync(isolationLevel, cancellationToken);
                {
                    // Runs on each attempt after the transaction opens and before the action
                    // starts.
                    dbContext.ChangeTrackerClear();
                    var result = await telemetryService.TrackOperationAsync(
                        "ExecuteInTransactionAsync:Action",
                        () => action(cancellationToken),
                        memberName,
                        sourceFilePath,
                        sourceLineNumber);
                    await transaction.CommitAsync(cancellationToken);
                    // Set only after the commit returns. If the action or the commit throws, the
                    // duration is reported with false.
                    isCommitted = true;
                    return result;
                }
            }
            finally
            {
                try
                {
                    // Runs on success and on failure, so each attempt reports its duration.
                    var stopTime = timeProvider.GetTimestamp();
                    var elapsed = TimeProvider.System.GetElapsedTime(startTime, stopTime);

                    telemetryService.TrackTransactionDuration(elapsed, isCommitted);
                }
                catch
                {
                    // Suppress potential exceptions from telemetry to avoid masking original failures
                }
            }
        }
    }
}
