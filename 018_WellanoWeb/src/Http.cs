/*
 * Enums shared across the web layer for request parsing, content types, encodings and
 * authentication.
 */
namespace Wellano.Web;

public enum BodyType
{
    Stream,
    None
}

public enum ContentEncoding
{
    None,
    Gzip
}

public enum ContentType
{
    None,
    TextPlainUtf8,
    AtomSvcXml,
    JsonUtf8,
    ApplicationJson,
    XmlUtf8,
    ImageXIcon,
    OctetStream,
    Gzip,
    X509Cert,
    Css,
    Gif,
    Html,
    ApplicationJavaScript,
    SvgXml,
    Jpg,
    Png,
    Woff2,
    Woff,
    Ttf,
    Txt
}


/// <summary>
/// These values fill AuthorizationResult.RequiredSchemes.
/// </summary>
public enum HttpAuthScheme
{
    None,
    Basic,
    Negotiate,
    Unknown
}

public enum HttpMethod
{
    /// <summary>
    /// Pinned at -1 so that Get starts at 0.
    /// </summary>
    Unknown = -1,
    Get,
    Post,
    Options,
    Delete
}

public enum HttpState
{
    RequestLine,
    Headers,
    HeaderEnd,
    Body,
    MessageEnd
}

public enum HttpVersion
{
    v1_0,
    v1_1,
    v2_0,
    v3_0
}

public enum MimeSubType
{
    None,
    Json,
    Xml,
    XmlSvg,
    Plain,
    Html,
    Jpeg,
    OctetStream,
    Woff,
    Woff2,
    Ttf,
    Css,
    Csv,
    Svg,
    Gif,
    Txt,
    XIcon,
    Js,
    Gzip
}

public enum MimeType
{
    None,
    Application,
    Text,
    Audio,
    Video,
    Image,
    Font,
    Multipart,
    Message
}

/// <summary>
/// RestrictedAccess and Custom are the same value, so ToString cannot tell them apart and a switch
/// cannot list both as case labels.
/// </summary>
public enum ServerAuthentication
{
    None,
    Custom,
    Kerberos,
    // The test builders' name for Custom: Basic sign-in demanded once permissions are restricted.
    RestrictedAccess = Custom
}

/// <summary>
/// Close and None are the same value, so a switch cannot list both as case labels.
/// </summary>
public enum TransferEncoding
{
    None,
    Chunked,
    /// <summary>Length-delimited, as None: the parser's name for a request without chunking.</summary>
    Close = None
}
