using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Runtime.Core
{
    public class ExtractionRegistry : IExtractionLock
    {
        /// <summary>
        /// Static, so every registry instance shares one lock and only one holder runs at a time
        /// across the process.
        /// </summary>
        private static readonly SemaphoreSlim sync = new(1, 1);

        public async Task<IExtractionGuard> AcquireAsync(CancellationToken cancellation)
        {
            // Cancellation while waiting throws and leaves the lock untaken, so no guard needs
            // releasing.
            await sync.WaitAsync(cancellation);

            return new ExtractionGuard(sync);
        }
    }

    public class ExtractionGuard : IExtractionGuard
    {
        private SemaphoreSlim sync;

        public ExtractionGuard(SemaphoreSlim sync)
        {
            this.sync = sync;
        }

        public void Dispose() => Interlocked.Exchange(ref sync, null)?.Release();

        public void Release()
        {
            // The exchange lets only one caller release the semaphore, even when Release and
            // Dispose race. A later Release throws; a later Dispose does nothing.
            var fn = Interlocked.Exchange(ref sync, null);
            if (fn is not null)
            {
                fn.Release();
            }
            else
            {
                throw new InvalidOperationException("The extraction lock guard was already released.");
            }
        }
    }
}
