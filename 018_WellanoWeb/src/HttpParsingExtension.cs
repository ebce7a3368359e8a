/*
 * Helpers for reading HTTP text: tests for whitespace and token characters, and a splitter that
 * turns a query-style string of key=value pairs joined by '&' into an ordered
 * NamedValueCollection. The splitter walks the string once with a two-state machine, cutting
 * substrings at '&' and '=' and URL-decoding values but never keys.
 */
namespace Wellano.Web;

public static class HttpParsingExtension
{
    public static bool IsHttpWhitespace(this char c)
    {
        return c switch
        {
            '\t' or '\n' or '\r' or ' ' => true,
            _ => false
        };
    }

    //HTCHAR          =  <any CHAR except CTLs or separators>
    public static bool IsHttpTokenCodePoint(this char c)
    {
        // Besides the listed symbols, char.IsLetterOrDigit also accepts non-ASCII letters and
        // digits, so a character such as 'é' counts as a token character.
        return c switch
        {
            '!' or '#' or '$' or '%' or '&' or '\'' or '*' or '+' or '-' or '.'
                or '^' or '_' or '`' or '|' or '~' => true,
            _ => char.IsLetterOrDigit(c)
        };
    }

    /// <summary>
    /// Key reads a name up to '=' or '&amp;'; Value reads past '=' up to the next '&amp;', so a
    /// further '=' becomes part of the value.
    /// </summary>
    private enum ParamParserState
    {
        Key,
        Value
    }

    //query-kvp = [ param-key "=" param-val ]
    public static NamedValueCollection ParseParameters(this string s)
    {
        // Null or empty input gives an empty collection. Trace: "a=1&b&c=x%20y" yields a="1", b=""
        // and c="x y" in that order, and repeated keys stay as separate entries.
        var result = new NamedValueCollection();
        if (string.IsNullOrEmpty(s))
        {
            return result;
        }

        var state = ParamParserState.Key;
        var key = string.Empty;
        var start = 0;
        int i;
        for (i = 0; i < s.Length; i++)
        {
            var c = s[i];

            switch (state)
            {
                case ParamParserState.Key:
                    switch (c)
                    {
                        case '&':
                            // An empty key, as in a leading '&' or "a&&b", is rejected; a key
                            // without '=' is stored with an empty value.
                            if (start == i)
                                throw Error.HttpException.BadRequest();
                            key = s.Substring(start,  i - start);
                            result.Add(key, string.Empty);
                            start = i + 1;
                            break;
                        case '=':
                            if (start == i)
                                throw Error.HttpException.BadRequest();
                            key = s.Substring(start,  i - start);
                            state = ParamParserState.Value;
                            start = i + 1;
                            break;
                    }

                    break;
                case ParamParserState.Value:
                    switch (c)
                    {
                        case '&':
                            var value = s.Substring(start,  i - start);
                            result.Add(key, value.AsUrlDecoded());
                            start = i + 1;
                            state = ParamParserState.Key;
                            key = string.Empty;
                            break;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // After the loop i equals s.Length, so this picks up the last pair no '&' closed: "a&b"
        // adds b="", while "a&" leaves an empty remainder that is dropped.
        if (i > 0 && state == ParamParserState.Key)
        {
            //end of string
            key = s.Substring(start, i - start);
            if (key.Length > 0)
                result.Add(key, string.Empty);
        }
        else if (key.Length > 0 && s.Length - i >= 0)
        {
            // In the Value state the key is never empty, so the rest after '=' is stored even when
            // empty: "a=" yields a="".
            var value = s.Substring(start, i - start);
            result.Add(key, value.AsUrlDecoded());
        }
        else if (key.Length > 0 && s.Length < i)
        {
            //left containing an empty value
            result.Add(key, string.Empty);
        }

        return result;
    }

    private static string AsUrlDecoded(this string encoded) => System.Web.HttpUtility.UrlDecode(encoded);
}
