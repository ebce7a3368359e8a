/*
 * Serialises an HTTP response for a given request into byte segments: status line, header block,
 * body and final flush. The wire layout needs them enumerated in the order MakeStatusLine,
 * MakeHeaders, MakePayload as often as needed (or MakeErrorPayload for a failed request), then
 * Flush. Every Make method is a lazy iterator, so nothing is produced and nothing throws until it
 * is enumerated. State carried across these calls is one text encoder, a write buffer for
 * Content-Length bodies, a chunk generator made on first chunked use, and the ContentEncoding
 * chosen while writing headers.
 */
using System.Text;
using Wellano.Common;
using Wellano.Common.Encoding;
using Wellano.SyntacticSugar;
using Wellano.Web.Authentication;
using Wellano.Web.Error;

namespace Wellano.Web;

public sealed class ValbetiaHttpGenerator
{
    private readonly HttpRequestInfo requestInfo;
    /// <summary>
    /// Encodes every header name, header value and the Date string.
    /// </summary>
    private readonly CharsToBytes charsToBytes = new(1024 * 1024); // 1048576Byte = 1MB
    /// <summary>
    /// Holds body bytes for responses framed by Content-Length; MakePayload feeds it and Flush
    /// drains it.
    /// </summary>
    private readonly WriteBuffer writeBuffer = new();
    /// <summary>
    /// Created on first chunked use with an 8 * 1024 argument, then shared by both MakePayload
    /// overloads and Flush so chunk state carries over between calls.
    /// </summary>
    private HttpChunkGenerator? generator;
    private readonly HttpResponseInfo response;
    /// <summary>
    /// Stays at its default until MakeHeaders is enumerated past the Content-Encoding decision and
    /// becomes Gzip only when that header was written; read it after the headers to know how to
    /// encode the body.
    /// </summary>
    public ContentEncoding ContentEncoding { get; private set; }

    public ValbetiaHttpGenerator(in HttpResponseInfo resp, in HttpRequestInfo req)
    {
        this.requestInfo = req;
        this.response = resp;
    }

    /// <summary>
    /// Yields the version token from the request, a space, one prebuilt status constant from the
    /// response, then CRLF.
    /// </summary>
    public IEnumerable<ArraySegment<byte>> MakeStatusLine()
    {
        // HTTP-version
        switch (requestInfo.ProtocolVersion)
        {
            case HttpVersion.v1_0:
                yield return HttpConstants.Http10;
                break;
            case HttpVersion.v1_1:
                yield return HttpConstants.Http11;
                break;
            case HttpVersion.v2_0:
                yield return HttpConstants.Http20;
                break;
            case HttpVersion.v3_0:
                yield return HttpConstants.Http30;
                break;
            // A request without one of the four known versions throws here, before anything is
            // yielded.
            default:
                throw new InvalidOperationException("Cannot write a http request without Http version.");
        }

        // whitespace
        yield return HttpConstants.WhiteSpace;

        // status-code
        // reason-phrase
        var status = this.response.RequestStatus;
        // HttpStatusCode aliases share values, so the Ambiguous, Moved, RedirectMethod and
        // RedirectKeepVerb cases also catch MultipleChoices, MovedPermanently, SeeOther and
        // TemporaryRedirect.
        switch (status.StatusCode)
        {
            case System.Net.HttpStatusCode.Continue:
                yield return HttpConstants.Continue100;
                break;
            case System.Net.HttpStatusCode.SwitchingProtocols:
                yield return HttpConstants.SwitchingProtocols101;
                break;
            case System.Net.HttpStatusCode.OK:
                yield return HttpConstants.Ok200;
                break;
            case System.Net.HttpStatusCode.Created:
                yield return HttpConstants.Created201;
                break;
            case System.Net.HttpStatusCode.Accepted:
                yield return HttpConstants.Accepted202;
                break;
            case System.Net.HttpStatusCode.NonAuthoritativeInformation:
                yield return HttpConstants.NonAuthoritativeInformation203;
                break;
            case System.Net.HttpStatusCode.NoContent:
                yield return HttpConstants.NoContent204;
                break;
            case System.Net.HttpStatusCode.ResetContent:
                yield return HttpConstants.ResetContent205;
                break;
            case System.Net.HttpStatusCode.PartialContent:
                yield return HttpConstants.PartialContent206;
                break;
            case System.Net.HttpStatusCode.Ambiguous:
                yield return HttpConstants.MultipleChoices300;
                break;
            case System.Net.HttpStatusCode.Moved:
                yield return HttpConstants.MovedPermanently301;
                break;
            case System.Net.HttpStatusCode.Found:
                yield return HttpConstants.Found302;
                break;
            case System.Net.HttpStatusCode.RedirectMethod:
                yield return HttpConstants.SeeOther303;
                break;
            case System.Net.HttpStatusCode.NotModified:
                yield return HttpConstants.NotModified304;
                break;
            case System.Net.HttpStatusCode.UseProxy:
                yield return HttpConstants.UseProxy305;
                break;
            case System.Net.HttpStatusCode.Unused:
                yield return HttpConstants.Unused306;
                break;
            case System.Net.HttpStatusCode.RedirectKeepVerb:
                yield return HttpConstants.TemporaryRedirect307;
                break;
            case System.Net.HttpStatusCode.BadRequest:
                yield return HttpConstants.BadRequest400;
                break;
            case System.Net.HttpStatusCode.Unauthorized:
                yield return HttpConstants.Unauthorized401;
                break;
            case System.Net.HttpStatusCode.PaymentRequired:
                yield return HttpConstants.PaymentRequired402;
                break;
            case System.Net.HttpStatusCode.Forbidden:
                yield return HttpConstants.Forbidden403;
                break;
            case System.Net.HttpStatusCode.NotFound:
                yield return HttpConstants.NotFound404;
                break;
            case System.Net.HttpStatusCode.MethodNotAllowed:
                yield return HttpConstants.MethodNotAllowed405;
                break;
            case System.Net.HttpStatusCode.NotAcceptable:
                yield return HttpConstants.NotAcceptable406;
                break;
            case System.Net.HttpStatusCode.ProxyAuthenticationRequired:
                yield return HttpConstants.ProxyAuthenticationRequired407;
                break;
            case System.Net.HttpStatusCode.RequestTimeout:
                yield return HttpConstants.RequestTimeout408;
                break;
            case System.Net.HttpStatusCode.Conflict:
                yield return HttpConstants.Conflict409;
                break;
            case System.Net.HttpStatusCode.Gone:
                yield return HttpConstants.Gone410;
                break;
            case System.Net.HttpStatusCode.LengthRequired:
                yield return HttpConstants.LengthRequired411;
                break;
            case System.Net.HttpStatusCode.PreconditionFailed:
                yield return HttpConstants.PreconditionFailed412;
                break;
            case System.Net.HttpStatusCode.RequestEntityTooLarge:
                yield return HttpConstants.PayloadTooLarge413;
                break;
            case System.Net.HttpStatusCode.RequestUriTooLong:
                yield return HttpConstants.UriTooLong414;
                break;
            case System.Net.HttpStatusCode.UnsupportedMediaType:
                yield return HttpConstants.UnsupportedMediaType415;
                break;
            case System.Net.HttpStatusCode.RequestedRangeNotSatisfiable:
                yield return HttpConstants.RangeNotSatisfiable416;
                break;
            case System.Net.HttpStatusCode.ExpectationFailed:
                yield return HttpConstants.ExpectationFailed417;
                break;
            case System.Net.HttpStatusCode.UpgradeRequired:
                yield return HttpConstants.UpgradeRequired426;
                break;
            case System.Net.HttpStatusCode.InternalServerError:
                yield return HttpConstants.InternalServerError500;
                break;
            case System.Net.HttpStatusCode.NotImplemented:
                yield return HttpConstants.NotImplemented501;
                break;
            case System.Net.HttpStatusCode.BadGateway:
                yield return HttpConstants.BadGateway502;
                break;
            case System.Net.HttpStatusCode.ServiceUnavailable:
                yield return HttpConstants.ServiceUnavailable503;
                break;
            case System.Net.HttpStatusCode.GatewayTimeout:
                yield return HttpConstants.GatewayTimeout504;
                break;
            case System.Net.HttpStatusCode.HttpVersionNotSupported:
                yield return HttpConstants.HttpVersionNotSupported505;
                break;
            // Codes outside this list, such as 429, throw only after the version and space were
            // yielded, so a consumer may already hold part of the line.
            default:
                throw new InvalidOperationException(
                    $"Cannot build a response with an unknown or invalid status code: {status.StatusCode}");
        }

        // CLRF
        yield return HttpConstants.LineBreak;
    }

    /// <summary>
    /// now, when given, replaces the current UTC time in the Date header and must itself be UTC,
    /// since the pattern always appends GMT.
    /// </summary>
    public IEnumerable<ArraySegment<byte>> MakeHeaders(DateTime? now = null)
    {
        // generated headers
        foreach (var segment in MakeDateHeader(now))
            yield return segment;

        // Successful responses, and failed ones flagged to write custom error info, get body
        // headers from ResponseInfo; other failures get headers describing an error-message body.
        if (response.IsSuccess() || response.WritesCustomErrorInfo())
        {
            // actual headers
            var resp = response.ResponseInfo;

            // ContentType.None is skipped because MakeContentTypeHeader throws for it.
            if (resp.ContentType != ContentType.None)
            {
                foreach (var item in MakeContentTypeHeader(resp.ContentType)) yield return item;
            }

            // The body is framed by Transfer-Encoding or by Content-Length, never both; only
            // chunked is accepted, other non-None values throw in MakeTransferEncodingHeader.
            if (resp.TransferEncoding != TransferEncoding.None)
            {
                foreach (var item in MakeTransferEncodingHeader(resp.TransferEncoding)) yield return item;

                // Gzip is announced only on the chunked path, when the request has at most one
                // Accept-Encoding header whose value contains gzip in any case and the response
                // asks for Gzip; a repeated Accept-Encoding header throws BadRequest even if gzip
                // is not wanted.
                if (this.requestInfo.RequestHeaders.TryFindSingleOrNoneOrdIgnoreCase("Accept-Encoding",
                        out var acceptEncoding)
                    && acceptEncoding!.ToUpperInvariant().Contains("GZIP")
                    && resp.ContentEncoding == ContentEncoding.Gzip)
                {
                    ContentEncoding = ContentEncoding.Gzip;
                    yield return new("Content-Encoding: gzip"u8.ToArray());
                    yield return HttpConstants.LineBreak;
                }
            }
            else
            {
                // Written even when ContentLength is 0, giving "Content-Length: 0".
                foreach (var item in MakeContentLengthHeader(resp.ContentLength)) yield return item;
            }

            // Custom headers follow as stored, in insertion order, after the generated ones.
            foreach (var header in resp.ResponseHeaders)
            {
                var headerName = header.Name;
                var headerValue = header.Value;

                yield return charsToBytes.Encode(headerName);
                yield return HttpConstants.HeaderDelimiter;

                yield return charsToBytes.Encode(headerValue);
                yield return HttpConstants.LineBreak;
            }
        }
        else
        {
            //write unauthorized header with information how we managed to sudo-manage the authentication
            if (response.RequestStatus.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                // A 401 carries WWW-Authenticate built from the schemes the authorization check
                // required.
                foreach (var item in MakeWwwAuthenticateHeader(response.AuthorizationResult)) yield return item;
            }

            //write the exception message
            var requestFailedMessage = string.Empty;
            // Prefers the outer exception message and uses the inner one only when the outer is
            // empty: outer "" with inner "timeout" gives "timeout"; no exception gives "".
            // MakeErrorPayload repeats this choice, which keeps the Content-Length here equal to
            // the body it returns.
            if (response.RequestStatus.Exception?.Message is { Length: 0 }
                && response.RequestStatus.Exception.InnerException?.Message is { Length: > 0 })
            {
                requestFailedMessage = response.RequestStatus.Exception.InnerException.Message;
            }
            else if (response.RequestStatus.Exception?.Message is { Length: > 0 })
            {
                requestFailedMessage = response.RequestStatus.Exception.Message;
            }

            foreach (var item in MakeErrorHeaders(requestFailedMessage))
                yield return item;

            //write additional headers - it entered the error case branch meaning there is an error to return
            //it will send status 500 and therefore it is perfectly valid and a good practice to send the 
            //ERP info and query parameters
            var responseHeaders = response.ResponseInfo?.ResponseHeaders;
            if (responseHeaders is not null && responseHeaders.Count > 0)
            {
                // Content-Type and Content-Length are dropped because MakeErrorHeaders already
                // wrote them for the error message, and a second copy would contradict that body.
                foreach (var item in responseHeaders.Where(kvp =>
                             !kvp.Name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)
                             && !kvp.Name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)))
                {
                    var headerName = item.Name;
                    var headerValue = item.Value;

                    yield return charsToBytes.Encode(headerName);
                    yield return HttpConstants.HeaderDelimiter;

                    yield return charsToBytes.Encode(headerValue);
                    yield return HttpConstants.LineBreak;
                }
            }
        }

        // CLRF
        yield return HttpConstants.LineBreak;
    }

    /// <summary>
    /// Content-Length always comes out, as 0 for an empty message, while the text/plain
    /// Content-Type is added only when there is text. The length is the UTF-8 byte count, not the
    /// char count: "Größe" is five chars but seven bytes.
    /// </summary>
    private static IEnumerable<ArraySegment<byte>> MakeErrorHeaders(string exceptionMessage)
    {
        int utf8Length = Utf8NoPreamble.Instance.GetByteCount(exceptionMessage);

        foreach (var segment in MakeContentLengthHeader(utf8Length))
            yield return segment;

        if (utf8Length <= 0)
            yield break;

        foreach (var segment in MakeContentTypeHeader(ContentType.TextPlainUtf8))
            yield return segment;
    }

    public IEnumerable<ArraySegment<byte>> MakePayload(ArraySegment<byte> payloadPart)
    {
        switch (response.ResponseInfo?.TransferEncoding ?? TransferEncoding.None)
        {
            // Content-Length required
            case TransferEncoding.None:
                // Segments from writeBuffer are counted down from ContentLength, 0 when
                // ResponseInfo is missing, and the call throws once they pass it: with
                // ContentLength 10 and segments of 6 and 6, remaining goes 4 then -2 and the
                // second segment is never yielded. The count restarts on every call, so it bounds
                // only what this call yields.
                var allowance = response.ResponseInfo?.ContentLength ?? 0L;
                var remaining = allowance;
                foreach (var segment in this.writeBuffer.SplitOrCollect(payloadPart))
                {
                    remaining -= segment.Count;
                    if (0 > remaining)
                        throw new InvalidOperationException("Exceeded the content length.");
                    yield return segment;
                }

                break;

            // Chunked bodies go through the shared generator, created on first use.
            case TransferEncoding.Chunked:
                generator ??= new(8 * 1024);
                foreach (var chunkDatum in generator.GetChunked(payloadPart)) yield return chunkDatum;
                break;

            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Same framing choice as the single-segment overload, but Content-Length bodies pass through
    /// writeBuffer without being counted against ContentLength.
    /// </summary>
    public IEnumerable<ArraySegment<byte>> MakePayload(IEnumerable<ArraySegment<byte>> payloadParts)
    {
        switch (response.ResponseInfo?.TransferEncoding ?? TransferEncoding.None)
        {
            // Content-Length
            case TransferEncoding.None:
                foreach (var payloadPart in payloadParts)
                    foreach (var segment in this.writeBuffer.SplitOrCollect(payloadPart))
                        yield return segment;

                break;

            // Transfer-Encoding: chunked
            case TransferEncoding.Chunked:
                generator ??= new(8 * 1024);
                foreach (var chunkDatum in generator.GetChunked(payloadParts)) yield return chunkDatum;
                break;

            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Returns the UTF-8 bytes, without a byte-order mark, of the message chosen as in MakeHeaders,
    /// or an empty segment when there is none.
    /// </summary>
    public ArraySegment<byte> MakeErrorPayload()
    {
        var requestFailedMessage = string.Empty;
        if (response.RequestStatus.Exception?.Message is { Length: 0 }
            && response.RequestStatus.Exception.InnerException?.Message is { Length: > 0 })
        {
            requestFailedMessage = response.RequestStatus.Exception.InnerException.Message;
        }
        else if (response.RequestStatus.Exception?.Message is { Length: > 0 })
        {
            requestFailedMessage = response.RequestStatus.Exception.Message;
        }

        return string.IsNullOrEmpty(requestFailedMessage)
            ? ArrayExtensions.EmptySegment
            : Utf8NoPreamble.Instance.GetBytes(requestFailedMessage);
    }

    /// <summary>
    /// Since &amp;&amp; binds tighter than ||, the write buffer is drained when the request failed
    /// without custom error info or when the body is Content-Length framed; otherwise the chunk
    /// generator is flushed, created first if no chunked payload was written yet.
    /// </summary>
    public IEnumerable<ArraySegment<byte>> Flush()
    {
        if (!response.IsSuccess() && !response.WritesCustomErrorInfo() ||
            response.ResponseInfo?.TransferEncoding == TransferEncoding.None)
        {
            yield return this.writeBuffer.Flush();
        }
        else
        {
            generator ??= new(8 * 1024);
            foreach (var datum in generator.Flush()) yield return datum;
        }
    }

    /// <summary>
    /// The invariant RFC 1123 pattern formats the value as given and appends a literal GMT, so a
    /// non-UTC now would be written with the wrong zone.
    /// </summary>
    private IEnumerable<ArraySegment<byte>> MakeDateHeader(DateTime? now = null)
    {
        yield return HttpConstants.Date;
        yield return HttpConstants.HeaderDelimiter;
        string str = (now ?? DateTime.UtcNow)
            .ToString(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.RFC1123Pattern,
                System.Globalization.CultureInfo.InvariantCulture);
        yield return charsToBytes.Encode(str);
        yield return HttpConstants.LineBreak;
    }

    /// <summary>
    /// Maps each ContentType to one prebuilt value, with Txt and TextPlainUtf8 sharing the same
    /// bytes; None or an unknown value throws, but only after the header name and delimiter were
    /// yielded.
    /// </summary>
    private static IEnumerable<ArraySegment<byte>> MakeContentTypeHeader(ContentType cType)
    {
        yield return HttpConstants.ContentType;
        yield return HttpConstants.HeaderDelimiter;
        switch (cType)
        {
            case ContentType.Html:
                yield return HttpConstants.TextHtmlUtf8;
                break;
            case ContentType.TextPlainUtf8:
                yield return HttpConstants.TextPlainUtf8;
                break;
            case ContentType.AtomSvcXml:
                yield return HttpConstants.AtomSvcXml;
                break;
            case ContentType.JsonUtf8:
                yield return HttpConstants.JsonUtf8;
                break;
            case ContentType.ApplicationJson:
                yield return HttpConstants.ApplicationJson;
                break;
            case ContentType.XmlUtf8:
                yield return HttpConstants.XmlUtf8;
                break;
            case ContentType.ImageXIcon:
                yield return HttpConstants.ImageXIcon;
                break;
            case ContentType.OctetStream:
                yield return HttpConstants.OctetStream;
                break;
            case ContentType.Gzip:
                yield return HttpConstants.GzipEncoding;
                break;
            case ContentType.Css:
                yield return HttpConstants.TextCssUtf8;
                break;
            case ContentType.ApplicationJavaScript:
                yield return HttpConstants.ApplicationJs;
                break;
            case ContentType.SvgXml:
                yield return HttpConstants.ImageSvgXml;
                break;
            case ContentType.Jpg:
                yield return HttpConstants.ImageJpeg;
                break;
            case ContentType.Png:
                yield return HttpConstants.ImagePng;
                break;
            case ContentType.Woff2:
                yield return HttpConstants.FontWoff2;
                break;
            case ContentType.Woff:
                yield return HttpConstants.FontWoff;
                break;
            case ContentType.Ttf:
                yield return HttpConstants.FontTtf;
                break;
            case ContentType.Gif:
                yield return HttpConstants.ImageGif;
                break;
            case ContentType.Txt:
                yield return HttpConstants.TextPlainUtf8;
                break;
            case ContentType.None:
            default:
                throw new InvalidOperationException($"Invalid ContentType: {cType}");
        }

        yield return HttpConstants.LineBreak;
    }

    /// <summary>
    /// Only Chunked has a wire value; any other value throws after the header name and delimiter
    /// were yielded.
    /// </summary>
    private static IEnumerable<ArraySegment<byte>> MakeTransferEncodingHeader(TransferEncoding transferEncoding)
    {
        yield return HttpConstants.TransferEncoding;
        yield return HttpConstants.HeaderDelimiter;
        if (transferEncoding == TransferEncoding.Chunked)
        {
            yield return HttpConstants.Chunked;
        }
        else
        {
            throw new InvalidOperationException();
        }

        yield return HttpConstants.LineBreak;
    }

    /// <summary>
    /// The value is written as its decimal digits, so 1234 becomes the four bytes of "1234".
    /// </summary>
    private static IEnumerable<ArraySegment<byte>> MakeContentLengthHeader(long contentLength)
    {
        yield return HttpConstants.ContentLength;
        yield return HttpConstants.HeaderDelimiter;
        yield return new(Utf8NoPreamble.Instance.GetBytes(contentLength.ToString()));
        yield return HttpConstants.LineBreak;
    }

    private static IEnumerable<ArraySegment<byte>> MakeWwwAuthenticateHeader(
        AuthorizationResult authorizationResult)
    {
        // With no required schemes the header is left out entirely instead of being written empty.
        if (authorizationResult.RequiredSchemes.Length == 0)
            yield break;

        yield return new(Utf8NoPreamble.Instance.GetBytes("WWW-Authenticate"));
        yield return HttpConstants.HeaderDelimiter;

        var sb = new StringBuilder();
        // All schemes share one header value separated by ", ", and Basic also gets
        // realm="simple": Basic followed by one other scheme gives Basic's name, realm="simple", a
        // comma and space, then the other scheme's name.
        foreach (var item in authorizationResult.RequiredSchemes)
        {
            if (sb.Length > 0)
            {
                //required for repeating instead of bundling
                //https://www.rfc-editor.org/rfc/rfc7235#section-4.1
                sb.Append(", ");
            }

            sb.Append(item.AsString());
            if (item == HttpAuthScheme.Basic)
            {
                sb.Append(" realm=\"simple\"");
            }
        }

        yield return new(Utf8NoPreamble.Instance.GetBytes(sb.ToString()));
        yield return HttpConstants.LineBreak;
    }
}
