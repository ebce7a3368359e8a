/*
 * Couples a per-extraction run log with console output and with persisted run statistics.
 * StartAsync acquires the extraction lock, creates the run log and the statistics record, and
 * hands ownership of the lock and the run log to the new instance, which releases both on Dispose.
 * Each Log call goes to the run log and the console. The SetRun* methods record a final state and
 * persist it with retries, and this class's own failures go to the worker log.
 */
using System.Diagnostics;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Runtime.Core;

namespace Wellano.Runtime;

/// <summary>
/// Provides a concrete implementation of logging functionality that writes log messages to the run log of an extraction
/// and to the console.
/// </summary>
public sealed class RunLogger : ILog, IDisposable
{
    /// <summary>
    /// Binary gate that lets one state update run at a time; a second caller finds it taken and
    /// returns at once instead of waiting.
    /// </summary>
    private readonly SemaphoreSlim sync = new (1, 1);
    /// <summary>
    /// Receives this class's own diagnostics, such as failed state writes, separately from the run
    /// log.
    /// </summary>
    private readonly LogWithSource workerLog;
    private readonly IStatisticsStore statsStore;
    private readonly LoggerBase runLogger;
    private readonly LoggerConsole consoleLogger;
    /// <summary>
    /// Held from StartAsync until Dispose; disposing it releases the extraction lock acquired at
    /// start.
    /// </summary>
    private readonly IExtractionGuard guard;

    /// <summary>
    /// The state update's PutAsync is the call in this class that stores this record, so license
    /// and SAP values set below are not written by their setters themselves.
    /// </summary>
    public Resource<ValidLogPath, RunStatistics> Stats { get; }

    private RunLogger(
        ILog workerLogger,
        LoggerBase runLogger,
        LoggerConsole consoleLogger,
        IStatisticsStore statsStore,
        Resource<ValidLogPath, RunStatistics> stats,
        IExtractionGuard guard)
    {
        this.workerLog = workerLogger.WithSource(nameof(RunLogger));
        this.runLogger = runLogger;
        this.consoleLogger = consoleLogger;
        this.statsStore = statsStore;
        this.Stats = stats;
        this.guard = guard;
    }

    public void Log(in DateTime timestamp, in string source, in LogLevel level, in string message)
    {
        // Run log is written first; an exception from it stops the console write for that entry.
        runLogger.Log(in timestamp, in source, in level, in message);
        consoleLogger.Log(in timestamp, in source, in level, in message);
    }

    public void Log(in string source, in Exception exception, in string message)
    {
        runLogger.Log(in source, in exception, in message);
        consoleLogger.Log(in source, in exception, in message);
    }

    /// <remarks>Not supported, as the <see cref="RunLogger"/> is already started with the time of its instantiation. Use
    /// <see cref="StartAsync(DateTime?, ILog, IStatisticsStore, ValidPath, IExtractionLock, CancellationToken)"/>.</remarks>
    public void Start(in DateTime startedAt)
    {
        throw new NotSupportedException();
    }

    internal static async Task<RunLogger> StartAsync(
        DateTime? workerLoggerStartedAt,
        ILog workerLogger,
        IStatisticsStore statsStore,
        ValidPath extractionName,
        IExtractionLock sync,
        CancellationToken cancellationToken)
    {
        // Acquired before anything else; every failure below reaches the outer catch, which
        // disposes it, so only a successful start keeps the lock.
        var guard = await sync.AcquireAsync(cancellationToken);
        try
        {
            var runLogger = statsStore.NewRunLogger(extractionName);
            // If console or statistics setup fails, the run log is disposed and the exception
            // rethrown to the outer catch, which then releases the guard.
            try
            {
                // The run log's start time is reused for the console and the statistics record, so
                // all three share one timestamp.
                var startedAt = runLogger.UtcStartedAt;

                var consoleLogger = new LoggerConsole();
                consoleLogger.Start(in startedAt);

                var statsResource = await statsStore.NewRunAsync(extractionName, startedAt, workerLoggerStartedAt, cancellationToken);
                // From here the instance owns the guard and the run log, and Dispose releases
                // them.
                return new RunLogger(workerLogger, runLogger, consoleLogger, statsStore, statsResource, guard);
            }
            catch
            {
                (runLogger as IDisposable)?.Dispose();
                throw;
            }
        }
        catch
        {
            guard.Dispose();
            throw;
        }
    }

    private async Task WriteRunInfoAsync()
    {
        var sw = Stopwatch.StartNew();
        bool written = false;
        // Only IOException is retried, every 500 ms, until written or 15 seconds have passed; with
        // fast failures that is about 30 attempts. Other exceptions escape to the caller.
        while (!written && sw.Elapsed.TotalSeconds < 15d)
        {
            try
            {
                // With CancellationToken.None, a cancelled run's token cannot abort this write,
                // including the one recording the Cancelled state.
                await statsStore.PutAsync(Stats, FileMode.Truncate, CancellationToken.None);
                written = true;
            }
            catch (IOException ex)
            {
                workerLog.Err($"Unable to update run information. Retry 500ms.", ex);
                await Task.Delay(500);
            }
        }

        if (!written)
        {
            workerLog.Err($"Unable to update run information within 15 seconds. The file is blocked.");
        }

        sw.Stop();
    }

    private async Task SetStateAsync(RunState state)
    {
        // it could be that the state update and extraction finish happen in parallel,
        // so skip the update if there is already one in progress
        var acquired = await sync.WaitAsync(0);
        if (!acquired)
        {
            return;
        }

        try
        {
            // The current call stack is logged at debug level, showing which path requested the
            // state change.
            var st = new StackTrace();
            workerLog.Debug($"{st}");
            // When SetFinished returns false nothing is written, and the finally block still
            // releases the gate.
            if (!Stats.Content.SetFinished(state))
            {
                return;
            }

            await WriteRunInfoAsync();
            workerLog.Inform($"Extraction run information was updated.");
        }
        finally
        {
            sync.Release();
        }
    }

    public Task SetRunErrorAsync()
    {
        return SetStateAsync(RunState.FinishedErrors);
    }

    public Task SetRunCancelledAsync()
    {
        return SetStateAsync(RunState.Cancelled);
    }

    public Task SetRunSuccessAsync()
    {
        return SetStateAsync(RunState.FinishedNoErrors);
    }

    /// <summary>
    /// Sets the license number in the run statistics.
    /// </summary>
    public void SetLicense(string licenseNumber)
    {
        Stats.Content.SetLicense(licenseNumber);
    }

    public void SetSapUsageData(SapStatistics stats)
    {
        Stats.Content.SetSapStatistics(stats);
    }

    internal async Task HandleCancellationAsync()
    {
        try
        {
            await SetRunCancelledAsync();
            // Logged through this instance, so it reaches the run log and console, but only after
            // the state update; if that throws, the worker log gets the error instead.
            this.WithSource(nameof(RunLogger)).Warn($"The extraction was canceled.");
        }
        catch (Exception ex)
        {
            workerLog.Err($"Error when trying to set the run state to '{nameof(RunState.Cancelled)}'.", ex);
        }
    }

    internal async Task HandleErrorAsync(Exception e, FormattableString message)
    {
        // Logged before the state update, so the message is recorded even if the update fails or
        // is skipped by the gate.
        this.WithSource(nameof(RunLogger)).Err(message, e);
        try
        {
            await SetRunErrorAsync();
        }
        catch (Exception ex)
        {
            workerLog.Err($"Error when trying to set the run state to '{nameof(RunState.FinishedErrors)}'.", ex);
        }
    }

    public void Dispose()
    {
        guard.Dispose();
        (runLogger as IDisposable)?.Dispose();
    }
}
