/*
 * Lists the six UTF-8 and UTF-16 singletons, all together and split by whether they emit a
 * preamble, and converts between them. ToTypeName turns one of these encodings into its class
 * name, such as "Utf16LeBom", and FromTypeName turns that name back into the same singleton.
 * WithPreamble swaps a no-preamble encoding for its counterpart. Any other Encoding, including a
 * plain UTF8Encoding or a CodepageWrapper, is rejected with ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Wellano.Common.Encoding
{
    public static class ValbetiaEncoding
    {
        public static IList<System.Text.Encoding> Encodings { get; } = new System.Text.Encoding[]
        {
            Utf8NoPreamble.Instance,
            Utf8WithPreamble.Instance,
            Utf16LeNoBom.Instance,
            Utf16LeBom.Instance,
            Utf16BeNoBom.Instance,
            Utf16BeBom.Instance,
        };

        public static IList<System.Text.Encoding> EncodingsWithPreamble { get; } = new System.Text.Encoding[]
        {
            Utf8WithPreamble.Instance,
            Utf16LeBom.Instance,
            Utf16BeBom.Instance,
        };

        public static IList<System.Text.Encoding> EncodingsNoPreamble { get; } = new System.Text.Encoding[]
        {
            Utf8NoPreamble.Instance,
            Utf16LeNoBom.Instance,
            Utf16BeNoBom.Instance,
        };
        
        public static string? ToTypeName(System.Text.Encoding? encoding)
        {
            if (null == encoding)
            {
                return null;
            }

            // Every arm returns the class name; the arms exist to reject types outside the six.
            // Those classes are sealed, so GetType().Name is always one of the six names.
            var typeName = encoding switch
            {
                Utf8NoPreamble _ => encoding.GetType().Name,
                Utf8WithPreamble _ => encoding.GetType().Name,
                Utf16LeNoBom _ => encoding.GetType().Name,
                Utf16LeBom _ => encoding.GetType().Name,
                Utf16BeNoBom _ => encoding.GetType().Name,
                Utf16BeBom _ => encoding.GetType().Name,
                _ => throw new ArgumentException("not supported", nameof(encoding))
            };

            return typeName;
        }

        public static System.Text.Encoding? FromTypeName(string typeName)
        {
            // A null or empty name gives null. A non-empty name must match a class name exactly,
            // case included, or ArgumentException is thrown.
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            foreach (var encoding in ValbetiaEncoding.Encodings)
            {
                if (encoding.GetType().Name.Equals(typeName, StringComparison.Ordinal))
                {
                    return encoding;
                }
            }

            throw new ArgumentException("not supported", nameof(typeName));
        }

        /*
        input       result
            "UTF-8 without preamble"    Utf8WithPreamble
            "UTF-8 with preamble"       Utf8WithPreamble
            "UTF-16 LE without BOM"     Utf16LeBom
            "UTF-16 LE BOM"             Utf16LeBom
            "UTF-16 BE without BOM"     Utf16BeBom
            "UTF-16 BE with BOM"        Utf16BeBom
        */
        public static System.Text.Encoding? WithPreamble(System.Text.Encoding? encoding)
        {
            if (null == encoding)
            {
                return null;
            }

            // Casting the first arm gives the switch the common type Encoding. Preamble variants
            // come back unchanged, so applying this twice gives the same result as applying it
            // once.
            var result = encoding switch
            {
                Utf8NoPreamble _ => (System.Text.Encoding)Utf8WithPreamble.Instance,
                Utf16LeNoBom _ => Utf16LeBom.Instance,
                Utf16BeNoBom _ => Utf16BeBom.Instance,
                Utf8WithPreamble _ => encoding,
                Utf16LeBom _ => encoding,
                Utf16BeBom _ => encoding,
                _ => throw new ArgumentException("not supported", nameof(encoding))
            };
            return result;
        }
    }
}
