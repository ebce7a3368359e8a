/*
 * Serves a caller-supplied stream as a binary response without any user check. AuthenticateAsync
 * always succeeds and the metadata carries AuthMode.None and Privilege.None. ProcessAsync then
 * builds the response headers from the stream's length and the attachment flag. It wraps them, the
 * stream, the content type and the close flag in a BinaryResponse. Nothing is read from the
 * request body.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence.AccessControl;
using Wellano.Web.ResponseTypes;
using Wellano.Web.Authentication;

namespace Wellano.Web.Server
{
    public class RawByteContentEndpoint<T> : IEndpoint where T : Stream
    {
        private readonly ContentType contentType;
        private readonly T data;
        private readonly bool closeAfterFinish;
        private readonly bool asAttachment;

        /// <summary>
        /// With AuthMode.None and Privilege.None the authorization step is not expected to be
        /// reached.
        /// </summary>
        private readonly EndpointMetadata metadata = new(AuthMode.None, Privilege.None);

        /// <summary>
        /// closeStream defaults to true and is only stored here, then forwarded unchanged to the
        /// BinaryResponse.
        /// </summary>
        public RawByteContentEndpoint(T bytes, ContentType ct, bool asAttachment, bool closeStream = true)
        {
            contentType = ct;
            data = bytes;
            closeAfterFinish = closeStream;
            this.asAttachment = asAttachment;
        }

        public EndpointMetadata GetMetadata()
        {
            return metadata;
        }

        public Task<AuthorizationResult> AuthenticateAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(AuthorizationResult.Success);
        }

        public Task<AuthorizationResult> AuthorizeAsync(AccessControl ac, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<IWritePayload> ProcessAsync(IServerApplication.ReadBodyAsync readBodyAsync, CancellationToken cancellationToken)
        {
            // T must report a length: Stream.Length throws NotSupportedException on a stream that
            // cannot seek, so such a stream fails here.
            var resp = new ResponseInfo
            {
                ContentLength = data.Length,
            };
            // With asAttachment false no Content-Disposition header is added.
            if (asAttachment)
            {
                resp.ResponseHeaders.Add("Content-Disposition", "attachment");
            }

            return Task.FromResult<IWritePayload>(
                new BinaryResponse<T>(resp, data, closeAfterFinish, contentType));
        }

        /// <summary>
        /// There is nothing to release here; the stream and its close flag were already passed to
        /// the BinaryResponse in ProcessAsync.
        /// </summary>
        public Task CleanUpAsync()
        {
            return Task.CompletedTask;
        }
    }
}
