using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Rpc
{
    /// <summary>
    /// Timer useful for implementing functionality that can be considered either appropriate all the time or during
    /// idle periods. Usage is demonstrated e.g. by the RPC client to employ progress indication and idle termination.
    /// </summary>
    public sealed class IdleTimer : IDisposable
    {
        private Timer timer;
        private bool isIdle;

        private readonly CancellationTokenSource cts;
        private readonly CancellationTokenRegistration registration;
        private readonly TimeSpan idleTimeout;

        public IdleTimer(TimeSpan idleTimeout, CancellationToken cancellationToken)
        {
            cts = new CancellationTokenSource();
            // A linked source, so either outside cancellation or an idle timeout cancels the token
            // passed to runAsync.
            registration = cancellationToken.Register(() => { cts.Cancel(); });
            this.idleTimeout = idleTimeout;
        }

        public Task RunAsync(Func<CancellationToken, Task> runAsync, Func<Task> wakeUpAsync, TimeSpan wakeUpTimeout)
        {
            timer = new Timer(
                o =>
                {
                    // The first expiry calls wakeUpAsync and arms a second period; if no activity
                    // arrives before the second expiry, the run is cancelled. For example, a 30 s
                    // idle timeout followed by a 10 s wake-up timeout cancels after 40 s of
                    // silence.
                    if (isIdle)
                    {
                        cts.Cancel();
                    }
                    else
                    {
                        // The second period is armed first. The returned task is not awaited, so
                        // the timer callback does not wait for wakeUpAsync.
                        isIdle = true;
                        timer.Change(wakeUpTimeout, TimeSpan.Zero);
                        wakeUpAsync();
                    }
                },
                null,
                idleTimeout,
                TimeSpan.Zero);

            return runAsync(cts.Token);
        }

        public void ReportActivity()
        {
            // Activity reported before RunAsync has no timer to reset, so it is ignored.
            if (timer is null)
            {
                return;
            }

            isIdle = false;
            timer.Change(idleTimeout, TimeSpan.Zero);
        }

        public void Dispose()
        {
            timer?.Dispose();
            registration.Dispose();
            cts.Dispose();
        }
    }
}
