/*
 * Mutable description of a response body and headers, defaulting to no body and status 200 OK.
 */
using System.Net;

namespace Wellano.Web;

public sealed class ResponseInfo
{
    public BodyType BodyType = BodyType.None;
    public RequestStatus Status = RequestStatus.FromStatusCode(HttpStatusCode.OK);
    public readonly NamedValueCollection ResponseHeaders = new NamedValueCollection();
    public ContentType ContentType;
    public long ContentLength;
    public TransferEncoding TransferEncoding;
    public ContentEncoding ContentEncoding;
    public bool WriteCustomErrorInfo;

    public ResponseInfo()
    {
    }

    /// <summary>
    /// Keeps the caller's collection object itself, so changes through either reference show in
    /// both.
    /// </summary>
    public ResponseInfo(NamedValueCollection headers)
    {
        this.ResponseHeaders = headers;
    }
}
