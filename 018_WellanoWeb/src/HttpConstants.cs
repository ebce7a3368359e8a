/*
 * Holds the fixed byte sequences a response writer assembles into status lines, header lines and
 * bodies: protocol tokens, status codes with reason phrases, header names and header values. Each
 * is encoded once during type initialization into its own byte array and exposed as an
 * ArraySegment over it. Because every caller shares these arrays, writing into any of them would
 * change every later use.
 */
using Wellano.Common;
using Wellano.Common.Encoding;
using Wellano.SyntacticSugar;

namespace Wellano.Web;

/// <summary>
/// Contains constant values that are required by various parts of a web server.
/// </summary>
internal static class HttpConstants
{
  /// <summary>
  /// Space character.
  /// </summary>
  internal static readonly ArraySegment<byte> WhiteSpace = new byte[1] { (byte)' ' }.AsSegment();

  /// <summary>
  /// Line separation characters.
  /// </summary>
  internal static readonly ArraySegment<byte> LineBreak = new byte[2] { (byte)'\r', (byte)'\n' }.AsSegment();

  /// <summary>
  /// Header name/value separation characters.
  /// </summary>
  internal static readonly ArraySegment<byte> HeaderDelimiter = new byte[2] { (byte)':', (byte)' ' }.AsSegment();

  /// <summary>
  /// HTTP/1.0 protocol token.
  /// </summary>
  internal static readonly ArraySegment<byte> Http10 = Utf8NoPreamble.Instance.GetBytes("HTTP/1.0").AsSegment();

  /// <summary>
  /// HTTP/1.1 protocol token.
  /// </summary>
  internal static readonly ArraySegment<byte> Http11 = Utf8NoPreamble.Instance.GetBytes("HTTP/1.1").AsSegment();

  /// <summary>
  /// HTTP/2.0 protocol token.
  /// </summary>
  internal static readonly ArraySegment<byte> Http20 = Utf8NoPreamble.Instance.GetBytes("HTTP/2.0").AsSegment();

  /// <summary>
  /// HTTP/3.0 protocol token.
  /// </summary>
  internal static readonly ArraySegment<byte> Http30 = Utf8NoPreamble.Instance.GetBytes("HTTP/3.0").AsSegment();

  #region HTTP-Status-Codes

  /// <summary>
  /// Each status entry holds the three-digit code, one space and a reason phrase, with no protocol
  /// token before it and no CRLF after it. A full status line therefore needs a token and
  /// WhiteSpace before the entry and LineBreak after it: Http11, WhiteSpace, Continue100 and
  /// LineBreak give 8+1+12+2 = 23 bytes.
  /// </summary>
  internal static readonly ArraySegment<byte> Continue100 = Utf8NoPreamble.Instance.GetBytes("100 Continue").AsSegment();
  /// <summary>
  /// The reason phrase is free text that clients do not act on; only the leading code decides how a
  /// response is handled, so an informal phrase like this one changes no client behavior.
  /// </summary>
  internal static readonly ArraySegment<byte> SwitchingProtocols101 = Utf8NoPreamble.Instance.GetBytes("101 Let's try something new today!").AsSegment();
  /// <summary>
  /// Every byte here is ASCII, so the byte count equals the character count: "200 Here you go." is
  /// 16 bytes.
  /// </summary>
  internal static readonly ArraySegment<byte> Ok200 = Utf8NoPreamble.Instance.GetBytes("200 Here you go.").AsSegment();
  internal static readonly ArraySegment<byte> Created201 = Utf8NoPreamble.Instance.GetBytes("201 Created").AsSegment();
  internal static readonly ArraySegment<byte> Accepted202 = Utf8NoPreamble.Instance.GetBytes("202 Accepted").AsSegment();
  internal static readonly ArraySegment<byte> NonAuthoritativeInformation203 = Utf8NoPreamble.Instance.GetBytes("203 Non-Authoritative Information").AsSegment();
  /// <summary>
  /// A 204 response, like a 304, has no body, so neither ContentLength nor chunked framing follows
  /// its headers.
  /// </summary>
  internal static readonly ArraySegment<byte> NoContent204 = Utf8NoPreamble.Instance.GetBytes("204 No Content").AsSegment();
  internal static readonly ArraySegment<byte> ResetContent205 = Utf8NoPreamble.Instance.GetBytes("205 Reset Content").AsSegment();
  internal static readonly ArraySegment<byte> PartialContent206 = Utf8NoPreamble.Instance.GetBytes("206 Partial Content").AsSegment();
  internal static readonly ArraySegment<byte> MultipleChoices300 = Utf8NoPreamble.Instance.GetBytes("300 Multiple Choices").AsSegment();
  /// <summary>
  /// The redirect codes 301, 302, 303 and 307 are sent with a Location header that names the
  /// target.
  /// </summary>
  internal static readonly ArraySegment<byte> MovedPermanently301 = Utf8NoPreamble.Instance.GetBytes("301 Moved Permanently").AsSegment();
  internal static readonly ArraySegment<byte> Found302 = Utf8NoPreamble.Instance.GetBytes("302 Found").AsSegment();
  internal static readonly ArraySegment<byte> SeeOther303 = Utf8NoPreamble.Instance.GetBytes("303 See Other").AsSegment();
  /// <summary>
  /// The wording differs from the usual phrase, but the code 304 alone tells a client to reuse its
  /// cached copy.
  /// </summary>
  internal static readonly ArraySegment<byte> NotModified304 = Utf8NoPreamble.Instance.GetBytes("304 Fresh as a summer breeze.").AsSegment();
  internal static readonly ArraySegment<byte> UseProxy305 = Utf8NoPreamble.Instance.GetBytes("305 Use Proxy").AsSegment();
  /// <summary>
  /// 306 is reserved and has no defined meaning in HTTP.
  /// </summary>
  internal static readonly ArraySegment<byte> Unused306 = Utf8NoPreamble.Instance.GetBytes("306 Unused").AsSegment();
  internal static readonly ArraySegment<byte> TemporaryRedirect307 = Utf8NoPreamble.Instance.GetBytes("307 Temporary Redirect").AsSegment();
  internal static readonly ArraySegment<byte> BadRequest400 = Utf8NoPreamble.Instance.GetBytes("400 I beg your pardon?").AsSegment();
  /// <summary>
  /// A 401 response carries a WWW-Authenticate header, and its scheme token can be one of those
  /// returned by HttpAuthSchemeExtension.AsString.
  /// </summary>
  internal static readonly ArraySegment<byte> Unauthorized401 = Utf8NoPreamble.Instance.GetBytes("401 Credentials, please.").AsSegment();
  internal static readonly ArraySegment<byte> PaymentRequired402 = Utf8NoPreamble.Instance.GetBytes("402 Payment Required").AsSegment();
  /// <summary>
  /// Unlike 401, a 403 means credentials will not help, so no challenge header goes with it.
  /// </summary>
  internal static readonly ArraySegment<byte> Forbidden403 = Utf8NoPreamble.Instance.GetBytes("403 I cannot allow you to do that.").AsSegment();
  internal static readonly ArraySegment<byte> NotFound404 = Utf8NoPreamble.Instance.GetBytes("404 It's not there.").AsSegment();
  internal static readonly ArraySegment<byte> MethodNotAllowed405 = Utf8NoPreamble.Instance.GetBytes("405 Method Not Allowed").AsSegment();
  internal static readonly ArraySegment<byte> NotAcceptable406 = Utf8NoPreamble.Instance.GetBytes("406 Not Acceptable").AsSegment();
  internal static readonly ArraySegment<byte> ProxyAuthenticationRequired407 = Utf8NoPreamble.Instance.GetBytes("407 Proxy Authentication Required").AsSegment();
  internal static readonly ArraySegment<byte> RequestTimeout408 = Utf8NoPreamble.Instance.GetBytes("408 Request Timeout").AsSegment();
  internal static readonly ArraySegment<byte> Conflict409 = Utf8NoPreamble.Instance.GetBytes("409 Conflict").AsSegment();
  internal static readonly ArraySegment<byte> Gone410 = Utf8NoPreamble.Instance.GetBytes("410 Gone").AsSegment();
  internal static readonly ArraySegment<byte> LengthRequired411 = Utf8NoPreamble.Instance.GetBytes("411 Length Required").AsSegment();
  internal static readonly ArraySegment<byte> PreconditionFailed412 = Utf8NoPreamble.Instance.GetBytes("412 Precondition Failed").AsSegment();
  internal static readonly ArraySegment<byte> PayloadTooLarge413 = Utf8NoPreamble.Instance.GetBytes("413 Payload Too Large").AsSegment();
  internal static readonly ArraySegment<byte> UriTooLong414 = Utf8NoPreamble.Instance.GetBytes("414 URI Too Long").AsSegment();
  internal static readonly ArraySegment<byte> UnsupportedMediaType415 = Utf8NoPreamble.Instance.GetBytes("415 Unsupported Media Type").AsSegment();
  internal static readonly ArraySegment<byte> RangeNotSatisfiable416 = Utf8NoPreamble.Instance.GetBytes("416 Range Not Satisfiable").AsSegment();
  internal static readonly ArraySegment<byte> ExpectationFailed417 = Utf8NoPreamble.Instance.GetBytes("417 Expectation Failed").AsSegment();
  internal static readonly ArraySegment<byte> UpgradeRequired426 = Utf8NoPreamble.Instance.GetBytes("426 Upgrade Required").AsSegment();
  /// <summary>
  /// "500 That didn't work." is 21 bytes; the apostrophe is plain ASCII, and no status entry here
  /// needs a multi-byte UTF-8 sequence.
  /// </summary>
  internal static readonly ArraySegment<byte> InternalServerError500 = Utf8NoPreamble.Instance.GetBytes("500 That didn't work.").AsSegment();
  internal static readonly ArraySegment<byte> NotImplemented501 = Utf8NoPreamble.Instance.GetBytes("501 Not Implemented").AsSegment();
  internal static readonly ArraySegment<byte> BadGateway502 = Utf8NoPreamble.Instance.GetBytes("502 Bad Gateway").AsSegment();
  internal static readonly ArraySegment<byte> ServiceUnavailable503 = Utf8NoPreamble.Instance.GetBytes("503 Service Unavailable").AsSegment();
  internal static readonly ArraySegment<byte> GatewayTimeout504 = Utf8NoPreamble.Instance.GetBytes("504 Gateway Timeout").AsSegment();
  internal static readonly ArraySegment<byte> HttpVersionNotSupported505 = Utf8NoPreamble.Instance.GetBytes("505 HTTP Version Not Supported").AsSegment();

  #endregion HTTP-Status-Codes

  #region HTTP-Header-Names

  /// <summary>
  /// Header names carry no colon. HeaderDelimiter supplies the ": " between name and value, and
  /// LineBreak ends the line, e.g. ContentLength, HeaderDelimiter, "42", LineBreak. Only the name
  /// is fixed for Date, since its value changes with each response.
  /// </summary>
  internal static readonly ArraySegment<byte> Date = Utf8NoPreamble.Instance.GetBytes("Date").AsSegment();
  internal static readonly ArraySegment<byte> ContentType = Utf8NoPreamble.Instance.GetBytes("Content-Type").AsSegment();
  /// <summary>
  /// The Chunked value below is the token that announces the framing HttpChunkGenerator emits. HTTP
  /// frames a body with Transfer-Encoding or Content-Length, and chunked takes precedence if both
  /// are sent.
  /// </summary>
  internal static readonly ArraySegment<byte> TransferEncoding = Utf8NoPreamble.Instance.GetBytes("Transfer-Encoding").AsSegment();
  /// <summary>
  /// Its value is the body length in decimal bytes, unlike the hex sizes inside chunked framing:
  /// 300 bytes is "300" here but "12C" in a chunk header.
  /// </summary>
  internal static readonly ArraySegment<byte> ContentLength = Utf8NoPreamble.Instance.GetBytes("Content-Length").AsSegment();
  /// <summary>
  /// Its value starts with a scheme token such as "Basic" or "Negotiate", the strings
  /// HttpAuthSchemeExtension.AsString returns, followed by a space and the credentials.
  /// </summary>
  internal static readonly ArraySegment<byte> Authorization = Utf8NoPreamble.Instance.GetBytes("Authorization").AsSegment();

  #endregion HTTP-Header-Names

  #region HTTP-Header-Values

  /// <summary>
  /// Each value from here on is a complete header value, parameters included, so it can be written
  /// unchanged after a header name and HeaderDelimiter.
  /// </summary>
  internal static readonly ArraySegment<byte> FontTtf = Utf8NoPreamble.Instance.GetBytes("font/ttf").AsSegment();
  internal static readonly ArraySegment<byte> FontWoff = Utf8NoPreamble.Instance.GetBytes("font/woff").AsSegment();
  internal static readonly ArraySegment<byte> FontWoff2 = Utf8NoPreamble.Instance.GetBytes("font/woff2").AsSegment();
  /// <summary>
  /// SVG is XML text, yet this value carries no charset parameter, unlike the text entries below.
  /// </summary>
  internal static readonly ArraySegment<byte> ImageSvgXml = Utf8NoPreamble.Instance.GetBytes("image/svg+xml").AsSegment();
  internal static readonly ArraySegment<byte> ImagePng = Utf8NoPreamble.Instance.GetBytes("image/png").AsSegment();
  internal static readonly ArraySegment<byte> ImageGif = Utf8NoPreamble.Instance.GetBytes("image/gif").AsSegment();
  internal static readonly ArraySegment<byte> ImageJpeg = Utf8NoPreamble.Instance.GetBytes("image/jpeg").AsSegment();
  internal static readonly ArraySegment<byte> ApplicationJs = Utf8NoPreamble.Instance.GetBytes("application/javascript").AsSegment();
  /// <summary>
  /// The text types declare charset=utf-8, so clients decode the body as UTF-8, and the body bytes
  /// must actually be UTF-8 to display correctly.
  /// </summary>
  internal static readonly ArraySegment<byte> TextCssUtf8 = Utf8NoPreamble.Instance.GetBytes("text/css; charset=utf-8").AsSegment();
  internal static readonly ArraySegment<byte> TextHtmlUtf8 = Utf8NoPreamble.Instance.GetBytes("text/html; charset=utf-8").AsSegment();
  internal static readonly ArraySegment<byte> TextPlainUtf8 = Utf8NoPreamble.Instance.GetBytes("text/plain; charset=utf-8").AsSegment();
  /// <summary>
  /// The media type of an Atom service document.
  /// </summary>
  internal static readonly ArraySegment<byte> AtomSvcXml = Utf8NoPreamble.Instance.GetBytes("application/atomsvc+xml").AsSegment();
  /// <summary>
  /// The two JSON values differ only by the charset parameter; JSON text is UTF-8 by default, so
  /// both describe a UTF-8 body the same way.
  /// </summary>
  internal static readonly ArraySegment<byte> JsonUtf8 = Utf8NoPreamble.Instance.GetBytes("application/json; charset=utf-8").AsSegment();
  internal static readonly ArraySegment<byte> ApplicationJson = Utf8NoPreamble.Instance.GetBytes("application/json").AsSegment();
  internal static readonly ArraySegment<byte> XmlUtf8 = Utf8NoPreamble.Instance.GetBytes("application/xml; charset=utf-8").AsSegment();
  internal static readonly ArraySegment<byte> ImageXIcon = Utf8NoPreamble.Instance.GetBytes("image/x-icon").AsSegment();
  /// <summary>
  /// A generic binary type, the usual choice when no more specific type is known.
  /// </summary>
  internal static readonly ArraySegment<byte> OctetStream = Utf8NoPreamble.Instance.GetBytes("application/octet-stream").AsSegment();
  /// <summary>
  /// This is not a media type but a coding token, which HTTP sends in Content-Encoding or
  /// Transfer-Encoding rather than in Content-Type.
  /// </summary>
  internal static readonly ArraySegment<byte> GzipEncoding = Utf8NoPreamble.Instance.GetBytes("gzip").AsSegment();
  /// <summary>
  /// This is the token for TransferEncoding. The body after it must use size, CRLF, data, CRLF
  /// framing and end with "0\r\n\r\n", as HttpChunkGenerator produces.
  /// </summary>
  internal static readonly ArraySegment<byte> Chunked = Utf8NoPreamble.Instance.GetBytes("chunked").AsSegment();

  #endregion HTTP-Header-Values
}
