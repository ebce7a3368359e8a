/*
 * Rewrites a name to fit target naming rules in three steps. First, each match of the
 * invalid-token regex becomes an underscore. Next, an "x" is prefixed when a leading letter is
 * required. Finally, the result is shortened to maxLength. Shortening keeps the start and end of
 * the name joined by "__" and counts either characters or UTF-8 bytes. The parameterless
 * constructor sets no rules, so Convert returns the name unchanged.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Wellano.Common;
using Encoding = Wellano.Common.Encoding;

namespace Wellano.Extractors.Conversion;

public class NameConverter
{
    private readonly int? maxLength;
    private readonly bool lengthIsUtf8ByteCount;
    private readonly string? invalidTokenPattern;
    private readonly bool mustStartWithLetter;

    public NameConverter()
    {
    }

    public NameConverter(string invalidTokenPattern)
        : this(maxLength: null, lengthIsUtf8ByteCount: false, invalidTokenPattern)
    {
    }

    public NameConverter(int? maxLength, bool lengthIsUtf8ByteCount, string invalidTokenPattern)
    {
        // Below 2, the "__" marker alone would exceed the limit, and at 0 the chunk length in
        // AdjustLength turns negative.
        if (maxLength.HasValue && maxLength < 2)
        {
            throw new ArgumentOutOfRangeException(nameof(maxLength), "Value must be null or 2 or larger.");
        }

        this.maxLength = maxLength;
        this.lengthIsUtf8ByteCount = lengthIsUtf8ByteCount;
        this.invalidTokenPattern = invalidTokenPattern;
    }

    public NameConverter(int? maxLength, bool lengthIsUtf8ByteCount, string invalidTokenPattern, bool mustStartWithLetter)
        : this(maxLength, lengthIsUtf8ByteCount, invalidTokenPattern)
    {
        this.mustStartWithLetter = mustStartWithLetter;
    }

    private string AdjustByteLength(string name)
    {
        if (!maxLength.HasValue)
        {
            throw new ArgumentNullException(nameof(maxLength));
        }

        int byteLength = Encoding.Utf8NoPreamble.Instance.GetByteCount(name);
        int byteLengthDiff = byteLength - maxLength.Value;
        if (byteLengthDiff <= 0)
        {
            // Name is already short enough.
            return name;
        }

        // Divide by 4 because the UTF-8 representation is at most 4 bytes long.   
        int chunkLength = Math.Max(0, name.Length / 2 - (name.Length - 1) % 2 - byteLengthDiff / 4);
        string result;
        int resultByteLength;
        // Starts from the estimate and removes one character from each end per pass until the
        // result fits or chunkLength is used up. For 20 ASCII characters and maxLength 10, the
        // estimate is 10 - 1 - 2 = 7, and the passes give 16, 14, 12 and finally 10 bytes.
        do
        {
            result = string.Concat(name.Substring(0, chunkLength), "__", name.Substring(name.Length - chunkLength));
            resultByteLength = Encoding.Utf8NoPreamble.Instance.GetByteCount(result);
            chunkLength--;
        } while (chunkLength > 0 && maxLength < resultByteLength);

        return result;
    }

    private string AdjustLength(string name)
    {
        if (!maxLength.HasValue)
        {
            throw new ArgumentNullException(nameof(maxLength));
        }

        if (maxLength.Value >= name.Length)
        {
            // Name is already short enough.
            return name;
        }

        int chunkLength;
        if (0 != maxLength.Value % 2)
        {
            // Maximum length is odd. Take string begin more than end.
            chunkLength = maxLength.Value / 2 + maxLength.Value % 2 - 1;

            // For maxLength 7 the chunk is 3, so 3 leading characters, "__" and 2 trailing ones
            // make exactly 7.
            return string.Concat(name.Substring(0, chunkLength), "__", name.Substring(name.Length - (chunkLength - 1)));
        }

        chunkLength = maxLength.Value / 2 - 1;
        // For maxLength 8 the chunk is 3 on both sides: 3 + 2 + 3 = 8.
        return string.Concat(name.Substring(0, chunkLength), "__", name.Substring(name.Length - chunkLength));
    }

    public virtual string Convert(string name)
    {
        if (!string.IsNullOrEmpty(invalidTokenPattern))
        {
            name = Regex.Replace(name, invalidTokenPattern, "_");
        }

        // This runs after the replacement, so a leading character turned into "_" also gets the
        // prefix. It runs before shortening, so the added "x" counts toward maxLength.
        if (mustStartWithLetter && !string.IsNullOrEmpty(name) && !char.IsLetter(name[0]))
        {
            name = "x" + name;
        }

        if (!maxLength.HasValue)
        {
            return name;
        }

        return lengthIsUtf8ByteCount ? AdjustByteLength(name) : AdjustLength(name);
    }
}
