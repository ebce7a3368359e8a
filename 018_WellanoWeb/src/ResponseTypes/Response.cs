/*
 * Abstract base for single-value payloads; BinaryResponse derives from it with a Stream payload.
 */
namespace Wellano.Web.ResponseTypes
{
    public abstract class Response<T> : ResponseBase<T>
    {
        protected Response(ResponseInfo responseInfo, ContentType ct, T payload)
            : base(responseInfo, ct, payload)
        {
        }
    }
}
