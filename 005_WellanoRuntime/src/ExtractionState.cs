/*
 * Holds an ExtractionRunState as a long and reads or changes it atomically with Interlocked, so
 * the cancellation callback and the stream writer can race on transitions. Each method returns the
 * previous value. CompExchange stores val only when the current value equals compare.
 */
using System.Threading;

namespace Wellano.Runtime
{
    public class ExtractionState
    {
        public ExtractionRunState Exchange(ExtractionRunState val)
        {
            return (ExtractionRunState) Interlocked.Exchange(ref state, (long) val);
        }

        public ExtractionRunState CompExchange(ExtractionRunState val, ExtractionRunState compare)
        {
            return (ExtractionRunState) Interlocked.CompareExchange(ref state, (long) val, (long) compare);
        }

        public ExtractionRunState Set(ExtractionRunState val)
        {
            return (ExtractionRunState) Interlocked.Exchange(ref state, (long) val);
        }

        public ExtractionRunState Get()
        {
            return (ExtractionRunState) Interlocked.Read(ref state);   
        }

        /// <summary>
        /// A new handle starts Running, so either path can claim it.
        /// </summary>
        long state = (long) ExtractionRunState.Running;
    }
}
