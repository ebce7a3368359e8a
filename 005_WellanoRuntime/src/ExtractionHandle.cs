/*
 * Wraps an extraction task that is already running, connects its output to a stream the caller
 * supplies, and brings the run to one final outcome: success, error or cancellation. A shared
 * ExtractionState decides which path owns shutdown. The stream path and the cancellation-token
 * callback each try a compare-exchange away from Running, so only one of them can win.
 * WriteToDestinationAsync builds the destination, awaits the task, then closes the cache and
 * records the result. In its finally block it waits briefly for a pending cancellation, marks the
 * state Done and disposes the runner, logger, cache and connection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ERPConnect;
using Wellano.Connections;
using Wellano.Extractors.Common;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Licensing;
using Wellano.Persistence.Monitoring;
using Wellano.SyntacticSugar;
using Wellano.Runtime.ResultCache;

namespace Wellano.Runtime

{
    public sealed class ExtractionHandle<T> : IWriteToDestination, IAsyncDisposable where T:INeedDestination
    {
        private readonly LogWithSource log;
        private readonly Task extractionTask;

        private RunStatistics Stats => runLogger.Stats.Content;
        public DateTime StartedAt => Stats.StartedAt;
        
        public ValidPath ExtractionName { get; }
        private readonly T runner;
    
        private readonly RunLogger runLogger;
    
        private readonly Func<Stream, IDestination> buildDestination;
    
        private IDestination destination;

        private readonly IExtractor extractor;
    
        private readonly IR3Connection connection;
        
        private readonly ExclusiveWriteCacheHandle? cacheHandle;

        /// <summary>
        /// Starts as Running, because ExtractionState initialises its field that way.
        /// </summary>
        private ExtractionState state = new ExtractionState();


        internal ExtractionHandle(T runner, Task extractionTask,
            Func<Stream, IDestination> buildDestination,
            RunLogger runLogger, ValidPath extractionName,
            IExtractor? extractor = null, IR3Connection? connection = null,
            ExclusiveWriteCacheHandle? cacheHandle = null, CancellationToken? cancellationToken = default)
        {
            log = runLogger.WithSource(nameof(ExtractionHandle<T>));
            this.extractor = extractor;
            this.connection = connection;
            ExtractionName = extractionName;
            this.runner = runner;
            this.buildDestination = buildDestination;
            this.runLogger = runLogger;
            this.extractionTask = extractionTask;
            this.cacheHandle = cacheHandle;

            // Field initialisers run before this body, so state exists here. If the token is
            // already cancelled, Register runs the callback synchronously during construction. The
            // callback only proceeds when it moves the state from Running to Cancelling. If the
            // stream path has already claimed Shutdown, the callback just logs and returns.
            if (cancellationToken is not null && cancellationToken != CancellationToken.None)
                cancellationToken.Value.Register(() =>
                {
                    log.Debug($"Cancellation requested.");
                    if (state.CompExchange(ExtractionRunState.Cancelling, ExtractionRunState.Running) !=
                        ExtractionRunState.Running)
                    {
                        log.Debug($"Cancellation already in progress.");
                        return;
                    }
                    // Blocks the token's callback thread until cancellation has finished or the
                    // process exits.
                    CancelInternalAsync().Wait();
                    
                });
            
        }

        /// <summary>
        /// Cancels an extraction:
        /// If not possible to shut down down remote connection within specified time, kills own process
        /// </summary>
        private async Task CancelInternalAsync()
        {
            log.Inform($"Attempting extraction cancellation.");
            // Gives the task 2000 ms to end after cancellation, because WhenAny returns whichever
            // task finishes first.
            Task firstFinished = await Task.WhenAny(extractionTask, Task.Delay(TimeSpan.FromMilliseconds(2000)));
            if (firstFinished == extractionTask)
            {
                // Try self shutdown ...
                await ExceptionHandling.InvokeIgnoreExceptionsAsync(async () =>
                {
                    if (cacheHandle is not null)
                    {
                        await cacheHandle.TryCloseAndInvalidateAsync();
                    }
                });
                await runLogger.HandleCancellationAsync();
                this.log.Inform($"The extraction was cancelled successfully.");
                state.Set(ExtractionRunState.Done);
            }
            else
            {
                // The task did not end in time, so the cancellation is recorded and the state is
                // marked Done before Environment.Exit(-1). Exit ends the whole process with code
                // -1, and the cleanup in WriteToDestinationAsync never runs.
                await runLogger.HandleCancellationAsync();
                this.log.Warn($"Extraction cancellation timed out. Terminating Worker.");
                state.Set(ExtractionRunState.Done);
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Pipes the extraction result into a stream, e.g., System.Web.HttpResponse
        /// </summary>
        public async Task WriteToDestinationAsync(Stream stream)
        {
            try
            {
                try
                {
                    // The destination must reach the runner before the task is awaited, because
                    // the runner writes rows into it.
                    this.destination = buildDestination(stream);
                    runner.SetDestination(destination);
                    await extractionTask;

                    // Claims Shutdown only if the state is still Running. If cancellation already
                    // set Cancelling, code is Cancelling, the exception below is thrown, and the
                    // generic catch handles it with a one-second delay instead of an error report.
                    var code = state.CompExchange(ExtractionRunState.Shutdown, ExtractionRunState.Running);
                    if (code == ExtractionRunState.Running)
                    {
                        destination.CompleteResults(true);
                        log.Debug($"Extraction execution succeeded.");
                        // Ensure the cache entry is properly closed before the thread can exit
                        if (cacheHandle is not null)
                        {
                            // Waits for the pending cache write before closing, so the entry is
                            // closed only after its last write.
                            await cacheHandle.CurrentWriteOp;
                            log.Debug($"Closing cache entry.");
                            await cacheHandle.CloseAsync();
                        }
                        await SetFinishedSuccessAsync();
                    }
                    else
                    {
                        throw new Exception($"Invalid extraction state. Expected {ExtractionRunState.Running}, found {code}.");
                    }
                }
                catch (OperationCanceledException) when (state.Get() is ExtractionRunState.Cancelling or ExtractionRunState.Done)
                {
                   
                }
                catch (Exception ex)
                {
                    // If the first compare-exchange had already set Shutdown, for example when
                    // CompleteResults or the cache close threw, code is Shutdown here and the
                    // error is reported. None or Cancelling means another path is ending the run,
                    // so this one only waits.
                    var code = state.CompExchange(ExtractionRunState.Shutdown, ExtractionRunState.Running);
                    if (code == ExtractionRunState.None || code == ExtractionRunState.Cancelling)
                    {
                        await Task.Delay(1000);
                    }
                    else
                    {
                        await HandleErrorAsync(ex);
                    }
                }
            }
            finally
            {
                // Polls up to 10 times at 100 ms, about one second in total, so a cancellation in
                // progress can set Done first.
                for (int i = 0; state.Get() == ExtractionRunState.Cancelling && i < 10; ++i)
                {
                    await Task.Delay(100);
                }

                // Leaves a None state unchanged. Every other state is logged with the run's
                // recorded status and then set to Done.
                if (state.Get() != ExtractionRunState.None)
                {
                    log.Inform($"Extraction finished with status {Stats.State}.");
                    state.Set(ExtractionRunState.Done);
                }
                
                await CleanupInternalAsync();
            }
        }
        
        /// <summary>
        /// Always ends by throwing HandledException wrapping ex, after invalidating the cache and
        /// failing the destination and extractor. The finally block logs a cancellation instead of
        /// an error when ex or its inner exception is an OperationCanceledException.
        /// </summary>
        private async Task HandleErrorAsync(Exception ex)
        {
            try
            {
                if (cacheHandle is not null)
                {
                    await cacheHandle.TryCloseAndInvalidateAsync();
                }
                SetDestinationError(destination);
                SetExtractorError();
                throw new HandledException(ex);
            }
            finally
            {
                if (ex is OperationCanceledException || ex?.InnerException is OperationCanceledException)
                    await runLogger.HandleCancellationAsync();
                else
                    await runLogger.HandleErrorAsync(ex, $"An error occured during extraction execution.");
            }
        }
        
        private void SetDestinationError(IDestination? d)
        {
            try
            {
                // Passing false marks the results incomplete. Exceptions are only logged, so the
                // remaining error handling still runs.
                d?.CompleteResults(false);
            }
            catch (Exception e)
            {
                log.Err($"Could not wrap up destination.", e);
            }
        }
        
        private async Task SetFinishedSuccessAsync()
        {
            try
            {
                try
                {
                    log.Debug($"Wrapping up extractor.");
                    // A finalisation failure is logged and rethrown, which sends
                    // WriteToDestinationAsync into its error handler.
                    extractor?.Finish(true, runLogger);
                    if (runner.TryGetRows(out ulong rows))
                    {
                        // The checked cast throws OverflowException above int.MaxValue. For
                        // example, 3,000,000,000 rows exceeds 2,147,483,647, so it throws, is
                        // logged and rethrown.
                        Stats.RowsCount =  checked((int) rows);
                    }
                }
                catch (Exception e)
                {
                    log.Err($"An error occurred during extractor finalization.", e);
                    throw;
                }
            }
            finally
            {
                // Runs in finally, so the run is marked successful even when extractor
                // finalisation threw.
                await runLogger.SetRunSuccessAsync();
            }
        }
        
        
        private void SetExtractorError()
        {
            try
            {
                extractor?.Finish(false, runLogger);
            }
            catch (Exception e)
            {
                log.Err($"An error occurred during extractor cleanup.", e);
            }
        }
        
        /// <summary>
        /// Each step has its own exception-ignoring wrapper, so a failure in one step does not skip
        /// the rest. The order is runner, logger, cache handle, then connection close and dispose.
        /// </summary>
        private async ValueTask CleanupInternalAsync()
        {
            await ExceptionHandling.InvokeIgnoreExceptionsAsync(async () =>
            {
                await runner.DisposeAsync();
            });
            ExceptionHandling.InvokeIgnoreExceptions(() =>
            {
                runLogger?.Dispose();
            });
            ExceptionHandling.InvokeIgnoreExceptions(() =>
            {
                cacheHandle?.Dispose();
            });
            ExceptionHandling.InvokeIgnoreExceptions(() =>
            {
                connection?.Close();
            });
            ExceptionHandling.InvokeIgnoreExceptions(() =>
            {
                connection?.Dispose();
            });
        }
        
        /// <summary>
        /// Runs the same cleanup that ends WriteToDestinationAsync.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await CleanupInternalAsync();
        }
    }
}
