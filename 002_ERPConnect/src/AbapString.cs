using System;
using System.Globalization;

namespace ERPConnect
{
    /// <summary>
    /// Parses the text forms ABAP gives values in, for example the fields RFC_READ_TABLE returns.
    /// </summary>
    public static class AbapString
    {
        /// <summary>
        /// Digits only, surrounding blanks allowed; blank text is 0.
        /// </summary>
        /// <exception cref="FormatException"/>
        /// <exception cref="OverflowException"/>
        public static int ParseUnsignedInteger(string abapString)
        {
            var text = abapString?.Trim() ?? string.Empty;
            return text.Length == 0 ? 0 : int.Parse(text, NumberStyles.None, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Digits with an optional leading or trailing (ABAP style, "12-") sign; blank text is 0.
        /// </summary>
        /// <exception cref="FormatException"/>
        /// <exception cref="OverflowException"/>
        public static long ParseSignedInteger(string abapString)
        {
            var text = abapString?.Trim() ?? string.Empty;
            return text.Length == 0
                ? 0
                : long.Parse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "X" is true; blank and "-" are false.
        /// </summary>
        /// <exception cref="FormatException"/>
        public static bool ParseBoolean(string abapString)
        {
            return (abapString?.Trim() ?? string.Empty) switch
            {
                "X" or "x" => true,
                "" or "-" => false,
                var text => throw new FormatException($"'{text}' is not an ABAP boolean"),
            };
        }

        /// <summary>
        /// Converts the text of a value to the .NET form of its ABAP type: text for character-like
        /// types (and RAW as hex text), numbers for the numeric types, bytes for decimal floats and
        /// geometry. Blank text of a non-character type gives null.
        /// </summary>
        /// <exception cref="FormatException"/>
        /// <exception cref="OverflowException"/>
        /// <exception cref="ArgumentOutOfRangeException">The type has no text form.</exception>
        public static object Parse(string abapString, AbapType abapType)
        {
            switch (abapType)
            {
                case AbapType.Char:
                case AbapType.Numc:
                case AbapType.String:
                case AbapType.Date:
                case AbapType.Time:
                case AbapType.AccpN:
                case AbapType.Byte:
                case AbapType.Xstring:
                case AbapType.None:
                    return abapString;
            }

            var text = abapString?.Trim() ?? string.Empty;
            if (text.Length == 0)
            {
                return null!;
            }

            switch (abapType)
            {
                case AbapType.Int: return checked((int)ParseSignedInteger(text));
                case AbapType.Int1: return byte.Parse(text, NumberStyles.None, CultureInfo.InvariantCulture);
                case AbapType.Int2: return checked((short)ParseSignedInteger(text));
                case AbapType.Int8: return ParseSignedInteger(text);
                case AbapType.Float: return double.Parse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
                case AbapType.Decf:
                case AbapType.AccpS:
                case AbapType.AccpM: return AbapPackedNumber.ToDecimal(in text);
                case AbapType.AccpL: return AbapTimestamp.Parse(text);
                case AbapType.RawD3:
                case AbapType.RawD4:
                case AbapType.Ggm1: return Convert.FromHexString(text);
                default: throw new ArgumentOutOfRangeException(nameof(abapType), abapType, "has no text form");
            }
        }
    }
}
