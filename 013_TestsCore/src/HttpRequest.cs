using System.Net;
using System.Text;
using Wellano.Web;
using HttpMethod = Wellano.Web.HttpMethod;

namespace Tests.Core;

/// <summary>
/// A request that tests send to a server over a channel (AsyncChannelHttpExtensions.SendRequestAsync).
/// </summary>
public sealed class HttpRequest(HttpMethod method, Uri uri, byte[]? content = null)
{
    public HttpMethod Method { get; } = method;
    public Uri Uri { get; } = uri;
    public byte[] Content { get; } = content ?? [];
    public int ContentLength => Content.Length;
    public TransferEncoding TransferEncoding { get; init; }
    public Dictionary<string, string> Headers { get; } = new(StringComparer.OrdinalIgnoreCase);
}

/// <summary>
/// A server's answer as AsyncChannelHttpExtensions.ReadResponseAsync reads it.
/// </summary>
public sealed record HttpResponse(HttpStatusCode StatusCode, string Content, NamedValueCollection Headers);

public static class HttpMethodExtensions
{
    /// <summary>
    /// The method's name as it stands in a request line, for example "GET".
    /// </summary>
    public static ReadOnlyMemory<byte> AsBytes(this HttpMethod method) => Encoding.ASCII.GetBytes(method.ToString().ToUpperInvariant());
}
