/*
 * Runs extraction work on a dedicated background thread and reports start-up once the work has
 * either signalled data or ended. The outer task completes when dataAvailable or the work finishes
 * first; its result is the work's own task, which the caller awaits for the final outcome. The two
 * public overloads differ only in how the thread invokes the work.
 */
using Wellano.Logging;
using Wellano.Runtime.Core;

namespace Wellano.Runtime
{
    internal static class RunnerHelper
    {
        internal static Task<Task> StartAsync(
            Task dataAvailable,
            Func<CancellationToken, Task> runAsync,
            ILog log,
            CancellationToken cancellationToken)
        {
            return StartInternalAsync(
                dataAvailable,
                tcs => new Thread(param =>
                {
                    try
                    {
                        // Task.Wait wraps failures in AggregateException and throws
                        // OperationCanceledException on cancellation; either becomes the fault of
                        // the returned task.
                        runAsync(cancellationToken).Wait(cancellationToken);
                        tcs.SetResult();
                    }
                    catch (Exception e)
                    {
                        tcs.SetException(e);
                    }
                }),
                log,
                cancellationToken);
        }

        internal static Task<Task> StartAsync(
            Task dataAvailable,
            Action runSync,
            ILog log,
            CancellationToken cancellationToken)
        {
            return StartInternalAsync(
                dataAvailable,
                tcs => new Thread(param =>
                {
                    try
                    {
                        // Exceptions are stored unwrapped here, and the token is not passed in, so
                        // cancellation affects only the wait in StartInternalAsync.
                        runSync();
                        tcs.SetResult();
                    }
                    catch (Exception e)
                    {
                        tcs.SetException(e);
                    }
                }),
                log,
                cancellationToken);
        }

        private static async Task<Task> StartInternalAsync(
            Task dataAvailable,
            Func<TaskCompletionSource, Thread> threadBuilder,
            ILog log,
            CancellationToken cancellationToken)
        {
            // Continuations run asynchronously, so code awaiting this task does not run on the
            // worker thread inside SetResult.
            var tcs = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            var workerThread = threadBuilder(tcs);
            // A background thread does not keep the process alive if the work is still running at
            // exit.
            workerThread.IsBackground = true;
            workerThread.Start();
            var l = log.WithSource("ExtractionStart");
            try
            {
                // Cancellation aborts only this wait; the worker thread keeps running.
                var anyTask = await Task.WhenAny(tcs.Task, dataAvailable).WaitAsync(cancellationToken);
                l.Inform($"Extraction start successful. Commencing to write to destination.");
                // Rethrows if the first finished task faulted, e.g. the work failed before any
                // data arrived; if dataAvailable finished first, the work may still be running in
                // the returned task.
                await anyTask;
                return tcs.Task;
            }
            catch (OperationCanceledException)
            {
                l.Warn($"Cancellation of extraction was requested. Aborting...");
                throw;
            }
        }
    }
}
