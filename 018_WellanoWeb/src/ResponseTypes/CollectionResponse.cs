/*
 * Abstract bases that give ResponseBase a sequence payload; subclasses still supply
 * WritePayloadAsync to decide how the items reach the output stream.
 */
using System.Collections.Generic;
using Wellano.Logging;

namespace Wellano.Web.ResponseTypes
{
    public abstract class CollectionResponse<T> : ResponseBase<IEnumerable<T>>
    {
        protected CollectionResponse(ResponseInfo responseInfo, ContentType ct, IEnumerable<T> payload)
            : base(responseInfo, ct, payload)
        {
        }
    }

    /// <summary>
    /// Same shape, but the items are produced asynchronously and can be awaited one by one.
    /// </summary>
    public abstract class AsyncCollectionResponse<T> : ResponseBase<IAsyncEnumerable<T>>
    {
        protected AsyncCollectionResponse(ResponseInfo responseInfo, ContentType ct, IAsyncEnumerable<T> payload)
            : base(responseInfo, ct, payload)
        {
        }
    }
}
