/*
 * Stores the payload and ResponseInfo that each subclass uses when its WritePayloadAsync writes
 * the body onto the output stream.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;

namespace Wellano.Web.ResponseTypes
{
    public abstract class ResponseBase<T> : IWritePayload
    {
        public abstract Task WritePayloadAsync(Stream s, LogWithSource log, CancellationToken cancellationToken);

        protected T Payload { get; }
        public ResponseInfo ResponseInfo { get; }

        protected ResponseBase(ResponseInfo responseInfo, ContentType ct, T payload)
        {
            Payload = payload;
            this.ResponseInfo = responseInfo;
            // Construction overwrites BodyType and ContentType on the caller's ResponseInfo
            // object; a null responseInfo throws here.
            this.ResponseInfo.BodyType = BodyType.Stream;
            this.ResponseInfo.ContentType = ct;
        }
    }
}
