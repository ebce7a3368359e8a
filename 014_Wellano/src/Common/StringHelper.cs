namespace Wellano.Common
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Common operations with strings.
    /// </summary>
    public static class StringHelper
    {
        public static string TrimEndSpace(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            int i = value.Length - 1;
            for (; 0 <= i; --i)
            {
                // Note: '\0' should not be trimmed because we want to manage the end of the string.
                if (' ' != value![i])
                {
                    return i < value.Length - 1 ? value.Substring(0, i + 1) : value
                        ;
                }
            }

            // No more characters or only spaces
            return string.Empty;
        }

        /// <summary>
        /// Trims the intermediate, beginning and ending spaces of a string and returns <c>null</c> if the trimmed
        /// string is empty or <paramref name="value" /> is <c>null</c>.
        /// </summary>
        /// <param name="value">The value to trim.</param>
        /// <returns>
        /// The trimmed string, or <c>null</c> if <paramref name="value" /> is <c>null</c> or the trimmed string is empty.
        /// </returns>
        public static string? TrimNull(this string? value)
        {
            if (string.IsNullOrEmpty(value))
                return null;

            value = value!.Trim();
            if (0 != value.Length)
                return value;

            // No more characters or only spaces
            return null;
        }

        /// <summary>
        /// Trims the intermediate, beginning and ending spaces of a string, converts the string to upper case using
        /// invariant culture and then returns <c>null</c> if the string is empty or <paramref name="value" /> is
        /// <c>null</c>.
        /// </summary>
        /// <param name="value">The value to trim.</param>
        /// <returns>
        /// The trimmed upper-cased string, or <c>null</c> if <paramref name="value" /> is <c>null</c> or the trimmed
        /// string is empty.
        /// </returns>
        public static string? ToUpperTrimNull(this string? value)
        {
            if (string.IsNullOrEmpty(value))
                return null;

            value = value!.Trim();
            if (0 != value.Length)
                return value.ToUpperInvariant();

            // No more characters or only spaces
            return null;
        }

        /// <summary>
        /// Converts an hexadecimal character to an integer [0, 15].
        /// </summary>
        /// <param name="c">A character in [0-9A-Fa-f].</param>
        /// <returns>The integer value.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="c" /> is not in [0-9A-Fa-f].</exception>
        static int ParseHexChar(char c)
        {
            if (c >= '0' && c <= '9')
                return c - '0';

            if (c >= 'A' && c <= 'F')
                return c - 'A' + 10;

            if (c >= 'a' && c <= 'f')
                return c - 'a' + 10;

            throw new ArgumentOutOfRangeException(nameof(c), "must be in [0-9A-Fa-f]");
        }

        static void ParseHexString(
            string hexString,
            byte[] bytes,
            int bytesOffset,
            int bytesCount)
        {
            // An odd length means an implied leading zero: "ABC" becomes 0x0A, 0xBC, so every
            // index shifts back one character.
            int startsAt = hexString.Length % 2;
            for (int i = bytesCount - 1; 0 <= i; --i)
            {
                int indexLo = 2 * i + 1;
                int valueLo = ParseHexChar(hexString[indexLo - startsAt]);
                // For the first byte of an odd-length string the high digit index is -1, so the
                // high nibble is taken as zero.
                int valueHi = 0 > indexLo - 1 - startsAt ? 0 : ParseHexChar(hexString[indexLo - 1 - startsAt]);
                bytes[bytesOffset + i] = (byte)((valueHi << 4) + valueLo);
            }
        }

        /// <summary>
        /// Rounds up: 3 characters need 2 bytes.
        /// </summary>
        private static int HexBytesCount(int charsCount) => charsCount / 2 + (charsCount % 2);

        /// <summary>
        /// Parses the hexadecimal string into bytes.
        /// </summary>
        /// <param name="hexString">The hexadecimal string.</param>
        /// <param name="bytes">The bytes.</param>
        /// <param name="bytesOffset">The bytes offset.</param>
        public static void ParseHexString(string hexString, byte[] bytes, int bytesOffset)
        {
            // A null string writes nothing and is not treated as an error, unlike a null
            // destination.
            if (hexString is null)
            {
                return;
            }

            if (bytes is null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }

            int hexStringLength = hexString.Length, bytesLength = bytes.Length,
                hexBytesCount = HexBytesCount(hexStringLength);

            if (0 > bytesOffset)
            {
                throw new ArgumentOutOfRangeException(nameof(bytesOffset));
            }

            // Checked so an offset near int.MaxValue throws instead of wrapping past the length
            // check.
            if (bytesLength < checked(bytesOffset + hexBytesCount))
            {
                throw new ArgumentOutOfRangeException(nameof(bytes));
            }

            ParseHexString(hexString, bytes, bytesOffset, hexBytesCount);
        }

        /// <summary>
        /// Parses the hexadecimal string into bytes.
        /// </summary>
        /// <param name="hexString">The hexadecimal string.</param>
        /// <returns>The bytes.</returns>
        public static byte[]? ParseHexString(string hexString)
        {
            if (hexString is null)
            {
                return null;
            }

            int hexStringLength = hexString.Length;
            if (0 == hexStringLength)
            {
                return Array.Empty<byte>();
            }

            int hexBytesCount = HexBytesCount(hexStringLength);
            var hexBytes = new byte[hexBytesCount];
            ParseHexString(hexString, hexBytes, 0, hexBytesCount);
            return hexBytes;
        }

        /// <summary>
        /// Converts the bytes to hexadecimal ASCII representation.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="bytesOffset">The bytes offset.</param>
        /// <param name="hexAscii">The result hexadecimal ASCII buffer.</param>
        /// <param name="hexAsciiOffset">The hexadecimal ASCII offset.</param>
        /// <param name="bytesCount">The bytes count.</param>
        /// <returns>The result bytes count.</returns>
        public static int ToHexAscii(byte[]? bytes, int bytesOffset, byte[] hexAscii, int hexAsciiOffset,
            int bytesCount)
        {
            if (bytes is null)
            {
                return 0;
            }

            if (0 > bytesOffset)
            {
                throw new ArgumentOutOfRangeException(nameof(bytesOffset));
            }

            if (hexAscii is null)
            {
                throw new ArgumentNullException(nameof(hexAscii));
            }

            if (0 > hexAsciiOffset)
            {
                throw new ArgumentOutOfRangeException(nameof(hexAsciiOffset));
            }

            // Unchecked and bytesCount is never checked for being negative; the length check
            // assumes offset plus count fits in an int.
            int bytesEnd = bytesOffset + bytesCount;
            if (bytes.Length < bytesEnd)
            {
                throw new ArgumentOutOfRangeException(nameof(bytes));
            }

            int resultCount = 2 * bytesCount;
            if (hexAscii.Length < hexAsciiOffset + resultCount)
            {
                throw new ArgumentOutOfRangeException(nameof(hexAscii));
            }

            int hexAsciiIndex = hexAsciiOffset;
            for (int bytesIndex = bytesOffset; bytesEnd > bytesIndex; ++bytesIndex)
            {
                int valueHi = bytes[bytesIndex] >> 4, valueLo = bytes[bytesIndex] & 0x0F;
                // Digits are upper case: 0xAF becomes the ASCII bytes 'A','F'.
                hexAscii[hexAsciiIndex] = valueHi < 10 ? (byte)('0' + valueHi) : (byte)('A' + valueHi - 10);
                ++hexAsciiIndex;
                hexAscii[hexAsciiIndex] = valueLo < 10 ? (byte)('0' + valueLo) : (byte)('A' + valueLo - 10);
                ++hexAsciiIndex;
            }

            // Always equals 2 * bytesCount once the loop completes.
            return hexAsciiIndex - hexAsciiOffset;
        }

        /// <summary>
        /// Converts the bytes into a string of hexadecimal concatenation of 2-digit numbers.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        public static string? ToHexString(this byte[] bytes)
        {
            if (bytes is null)
            {
                return null;
            }

            int bytesCount = bytes.Length;
            if (0 == bytesCount)
            {
                return string.Empty;
            }

            var chars = new char[2 * bytesCount];
            int charIndex = 0;
            for (int i = 0; bytesCount > i; ++i)
            {
                int valueHi = bytes[i] >> 4, valueLo = bytes[i] & 0x0F;
                chars[charIndex] = (char)(valueHi < 10 ? '0' + valueHi : 'A' + valueHi - 10);
                ++charIndex;
                chars[charIndex] = (char)(valueLo < 10 ? '0' + valueLo : 'A' + valueLo - 10);
                ++charIndex;
            }

            return new string(chars);
        }

        /// <summary>
        /// Determines whether the specified character is an ASCII decimal digit.
        /// </summary>
        /// <param name="value">The value.</param>
        public static bool IsAsciiDigit(this in char value) => '0' <= value && !('9' < value);

        /// <summary>
        /// Converts the ASCII decimal digit to its unsigned integer value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static int AsciiDigitToInt(this in char value) => value - '0';

        /// <summary>
        /// Converts an unsigned integer in [0, 9] to its character representation.
        /// </summary>
        /// <param name="value">The unsigned integer.</param>
        public static char ToAsciiDigit(in byte value)
        {
            // The parameter is a byte, so only values above 9 can fail; there is no negative case.
            if (9 >= value)
                return (char)('0' + value);

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Converts the specified time span in ISO-8601 duration format PT%HH%MM%S.%FS.
        /// </summary>
        /// <param name="timeSpanValue">The time span value.</param>
        public static string ToIso8601Duration(this in TimeSpan timeSpanValue) =>
            string.Format(
                CultureInfo.InvariantCulture,
                "PT{0:00}H{1:00}M{2:00}.{3:000}S",
                Math.Truncate(timeSpanValue.TotalHours),
                timeSpanValue.Minutes,
                timeSpanValue.Seconds,
                timeSpanValue.Milliseconds);

        /// <summary>
        /// A dot decimal separator and no grouping give "1234.5" whatever the current culture.
        /// </summary>
        public static NumberFormatInfo DecimalFormatDot { get; } = new NumberFormatInfo
        {
            NumberDecimalSeparator = ".",
            NumberGroupSeparator = string.Empty
        };
    }
}
