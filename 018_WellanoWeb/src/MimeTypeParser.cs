/*
 * Parses a Content-Type-style string such as "text/html; charset=utf-8" into an HttpMimeType of
 * known type, subtype and charset. ParseMimeType splits and trims on ';', checks the characters
 * with ValidateCharacters, then maps both names through fixed tables; every failure inside it
 * surfaces as a BadRequest HttpException.
 */
namespace Wellano.Web;

public static class MimeTypeParser
{
    public static void ValidateCharacters(string value)
    {
        // Each side of the first '/' must be made only of token characters, so "text/ html"
        // throws; text after a second '/' is not checked, and input without '/' checks only the
        // type part.
        var typeSubtype = value.Split('/');

        //type part
        var typeString = typeSubtype[0];
        for (int i = 0; i < typeString.Length; i++)
        {
            var item = typeString[i];
            if (!HttpParsingExtension.IsHttpTokenCodePoint(item))
            {
                throw Error.HttpException.BadRequest("Invalid character in header value.");
            }
        }

        //subtype part
        if (typeSubtype.Length <= 1) return;

        var subTypeString = typeSubtype[1];
        for (int i = 0; i < subTypeString.Length; i++)
        {
            var item = subTypeString[i];
            if (!HttpParsingExtension.IsHttpTokenCodePoint(item))
            {
                throw Error.HttpException.BadRequest("Invalid character in header value.");
            }
        }
    }

    // Checks if value has a charset
    // Checks if value is for type+subtype
    public static HttpMimeType ParseMimeType(string rawMimeType)
    {
        try
        {
            // split by semicolons and get the first
            var parts = SplitAndTrim(rawMimeType).ToArray();

            ValidateCharacters(parts[0]);

            var toFine = parts[0].Split('/');
            // A value without '/', such as "text" or an empty string, has no subtype and is
            // rejected.
            if (toFine.Length == 1)
            {
                throw Error.HttpException.BadRequest("Invalid MimeType received.");
            }

            var subTypeString = toFine[1].Trim();
            var typeString = toFine[0].Trim();

            // Unknown or differently cased type names fall back to Application; "Text/html" thus
            // becomes Application and then the Application Html subtype.
            var type = typeString switch
            {
                "application" => MimeType.Application,
                "audio" => MimeType.Audio,
                "text" => MimeType.Text,
                "image" => MimeType.Image,
                "video" => MimeType.Video,
                "font" => MimeType.Font,
                _ => MimeType.Application,
            };

            var charset = string.Empty;
            if (parts.Length > 1)
            {
                // Takes the text after the first '=' of the second part without checking the
                // parameter name, so "text/plain; charset=utf-8" gives "utf-8"; a part without '='
                // throws, and parts after the second are ignored.
                charset = parts[1].Split('=')[1];
            }

            // Matching is exact and case-sensitive, so "Text/HTML" or "image/JPEG" fall to the
            // default.
            var subType = (type, subTypeString) switch
            {
                (MimeType.Text, "css") => MimeSubType.Css,
                (MimeType.Text, "html") => MimeSubType.Html,
                (MimeType.Text, "xml") => MimeSubType.Xml,
                (MimeType.Text, "plain") => MimeSubType.Plain,
                (MimeType.Text, "csv") => MimeSubType.Csv,
                (MimeType.Text, "javascript") => MimeSubType.Js,
                (MimeType.Image, "jpg" or "jpeg") => MimeSubType.Jpeg,
                (MimeType.Image, "gif") => MimeSubType.Gif,
                (MimeType.Image, "xml+svg" or "svg+xml") => MimeSubType.XmlSvg,
                (MimeType.Application, "octet-stream") => MimeSubType.OctetStream,
                (MimeType.Application, "json") => MimeSubType.Json,
                (MimeType.Application, "javascript") => MimeSubType.Js,
                (MimeType.Application, "html") => MimeSubType.Html,
                (MimeType.Application, "xml") => MimeSubType.Xml,
                (MimeType.Application, "gzip") => MimeSubType.Gzip,
                (MimeType.Font, "ttf") => MimeSubType.Ttf,
                (MimeType.Font, "woff") => MimeSubType.Woff,
                (MimeType.Font, "woff2") => MimeSubType.Woff2,
                _ => MimeSubType.OctetStream
            };

            // Any unmatched subtype lands on OctetStream and forces the type to Application:
            // "image/png" comes out as application/octet-stream.
            if (subType == MimeSubType.OctetStream) type = MimeType.Application;

            return new HttpMimeType(type, subType, charset);
        }
        catch
        {
            // The bare catch replaces every exception, including the message-bearing BadRequest
            // from ValidateCharacters or a null input's NullReferenceException, with a BadRequest
            // that has no message.
            throw Error.HttpException.BadRequest();
        }
    }

    private static IEnumerable<string> SplitAndTrim(string rawMimeType)
    {
        // Runs lazily; ParseMimeType materialises it with ToArray, and an empty input still gives
        // one empty part.
        var split = rawMimeType.Split(';');
        foreach (var part in split) yield return part.Trim();
    }
}
