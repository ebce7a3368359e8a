using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;

namespace Wellano.Web.ResponseTypes
{
    /// <summary>
    /// Response object used to pass through another stream.
    /// It does not actually "send" it since the response creator can do this
    /// asyncronously on their own.  This is primarily used for downloading
    /// files.
    /// </summary>
    public class BinaryResponse<T> : Response<T>, IWritePayload, IDisposable
        where T : Stream
    {
        private readonly bool closeAfterFinish;

        /// <summary>
        /// Creates a new instance of the <see cref="BinaryResponse{T}"/>
        /// class.
        /// </summary>
        /// <param name="responseInfo"></param>
        /// <param name="payload"></param>
        /// <param name="disposeInner">
        /// True if the response should close the underlying <see cref="Stream"/>
        /// once it has completed.
        /// </param>
        /// <param name="ct"></param>
        public BinaryResponse(ResponseInfo responseInfo, T payload, bool disposeInner = true, ContentType ct = ContentType.OctetStream)
            : base(responseInfo, ct, payload)
        {
            this.closeAfterFinish = disposeInner;
        }

        public override async Task WritePayloadAsync(Stream s, LogWithSource log, CancellationToken cancellationToken)
        {
            // Rewinds so the whole stream is sent even if the creator left it at the end after
            // writing; this requires a seekable payload, since setting Position throws otherwise.
            Payload.Position = 0;
            // 16 KB buffer allocated per call, so concurrent writes never share it.
            var buffer = new byte[4096 * 4]; //16kb
            int c;
            // Copies until a read returns zero, so an empty payload writes nothing; cancellation
            // stops the copy and leaves the client with a partial body.
            while ((c = await Payload.ReadAsync(buffer, 0, buffer.Length, cancellationToken)) > 0)
                await s.WriteAsync(buffer, 0, c, cancellationToken);
        }

        public void Dispose()
        {
            // The payload is closed only when the caller handed over ownership; otherwise the
            // caller keeps the stream open and must close it itself.
            if (closeAfterFinish)
                Payload.Dispose();
        }
    }
}
