/*
 * Parser that writes each unit's chunks into a stream, opened lazily on the unit's first chunk by
 * either a synchronous or an asynchronous factory. The stream is disposed after the unit's last
 * chunk, so the next unit opens a fresh one. Disposing the parser closes any stream left open by
 * an unfinished unit.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Rpc.Payload
{
    internal sealed class PayloadParserStream : PayloadParser, IDisposable
    {
        private readonly Func<CancellationToken, SyncOrAsync<Stream>> openStream;
        private Stream? outStream;

        internal PayloadParserStream(Func<Stream> openStream)
        {
            // Both constructors wrap their factory in SyncOrAsync so that WriteAsync opens streams
            // the same way; the synchronous form ignores the token.
            this.openStream = _ => new SyncOrAsync<Stream>(openStream());
        }

        internal PayloadParserStream(Func<CancellationToken, Task<Stream>> openStreamAsync)
        {
            openStream = cancellation => new SyncOrAsync<Stream>(openStreamAsync(cancellation));
        }

        private async Task WriteAsync(ReadOnlyMemory<byte> chunk, bool isUnitComplete, CancellationToken cancellationToken)
        {
            if (outStream == null)
            {
                var syncOrStreamHandle = openStream(cancellationToken);
                if (syncOrStreamHandle.IsAsync)
                {
                    outStream = await syncOrStreamHandle.GetValueAsync;
                }
                else
                {
                    outStream = syncOrStreamHandle.Value;
                }
            }
            await outStream.WriteAsync(chunk, cancellationToken);
            if (isUnitComplete)
            {
                await outStream.DisposeAsync();
                // Clearing the field makes the next chunk open a new stream.
                outStream = null;
            }
        }

        public override Task Parse(System.ReadOnlyMemory<byte> chunk, bool isComplete, CancellationToken cancellationToken) => WriteAsync(chunk, isComplete, cancellationToken);

        void IDisposable.Dispose()
        {
            outStream?.Dispose();
        }
    }
}
