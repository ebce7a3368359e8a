/*
 * Turns SAP date strings into nullable DateTime values and holds replacement dates for special and
 * invalid inputs. All replacement setters clamp values into the valid range given at construction.
 * The public Convert maps year-0000 and year-9999 values to the min and max replacements. Other
 * values are parsed as yyyyMMdd, and an empty, unparseable or out-of-range value yields
 * InvalidDateReplacement. The static and instance string helpers write and read replacements,
 * using "NULL" for a missing value. JSON serialization always uses the default yyyy-MM-dd format
 * and keys named after the private fields.
 */
using System;
using System.Globalization;
using Wellano.Extractors.Common;
using Wellano.Json;

namespace Wellano.Extractors.Conversion;

public class SapDateConverter : JsonSerializableObject
{
    /// <summary>
    /// Parsed dates outside the range from minValidDate to maxValidDate count as invalid, and
    /// replacements are clamped into the same range.
    /// </summary>
    private readonly DateTime minValidDate;
    private readonly DateTime maxValidDate;
    private const string DefaultDateFormat = "yyyy-MM-dd";

    /// <summary>
    /// Used only by the instance ConvertToString and TryParse; JSON reading and writing ignore it.
    /// </summary>
    public string DateFormat { get; }

    private DateTime? minDateReplacement;
    private DateTime? maxDateReplacement;
    private DateTime? invalidDateReplacement;
    /// <summary>
    /// Holds null for enabled and false for disabled, so an explicitly enabled converter is stored
    /// the same way as a default one.
    /// </summary>
    private bool? isEnabled;

    public DateTime? MinDateReplacement
    {
        get => minDateReplacement;
        set
        {
            if (!value.HasValue)
            {
                minDateReplacement = null;
                return;
            }

            // cannot accept dates earlier than minValidDate
            minDateReplacement = minValidDate > value ? minValidDate : value;
        }
    }

    public DateTime? MaxDateReplacement
    {
        get => maxDateReplacement;
        set
        {
            if (!value.HasValue)
            {
                maxDateReplacement = value;
                return;
            }

            // cannot accept dates later than maxValidDate
            maxDateReplacement = maxValidDate < value ? maxValidDate : value;
        }
    }

    public DateTime? InvalidDateReplacement
    {
        get => invalidDateReplacement;
        set
        {
            if (!value.HasValue)
            {
                invalidDateReplacement = null;
                return;
            }

            // cannot accept dates earlier than minValidDate
            if (minValidDate > value)
            {
                // An invalid-date replacement outside the range is moved to the nearer bound.
                invalidDateReplacement = minValidDate;
                return;
            }

            // cannot accept dates later than maxValidDate
            if (maxValidDate < value)
            {
                invalidDateReplacement = maxValidDate;
                return;
            }

            invalidDateReplacement = value;
        }
    }

    public bool IsEnabled
    {
        get => isEnabled ?? true;
        // Setting true stores null rather than true.
        set => isEnabled = value ? null : false;
    }

    public SapDateConverter() : this(DateTime.MinValue, DateTime.MaxValue, DefaultDateFormat) { }

    public SapDateConverter(in DateTime minValidDate, in DateTime maxValidDate, in string dateFormat)
    {
        this.minValidDate = minValidDate;
        this.maxValidDate = maxValidDate;
        DateFormat = dateFormat ?? DefaultDateFormat;
        // The defaults go through the setters, so a narrower valid range clamps them.
        MinDateReplacement = new DateTime(1970, 1, 1);
        MaxDateReplacement = new DateTime(2099, 12, 31);
    }

    protected SapDateConverter(in SapDateConverter template)
    {
        minValidDate = template.minValidDate;
        maxValidDate = template.maxValidDate;
        DateFormat = template.DateFormat;
        // Copying through the setters re-applies clamping, which changes nothing because the copy
        // has the same range.
        MinDateReplacement = template.MinDateReplacement;
        MaxDateReplacement = template.MaxDateReplacement;
        InvalidDateReplacement = template.InvalidDateReplacement;
        isEnabled = template.isEnabled;
    }

    protected DateTime? Convert(in string value, in string sourceFormat)
    {
        // The length must match the format exactly, so "yyyyMMdd" accepts only eight-character
        // values and a seven-character value is invalid without parsing.
        if (string.IsNullOrEmpty(value) || sourceFormat.Length != value.Length)
        {
            return InvalidDateReplacement;
        }

        bool status = DateTime.TryParseExact(value, sourceFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime outDate);
        // A date that parses but falls outside the valid range is treated like a parse failure.
        if (!status || minValidDate > outDate || maxValidDate < outDate)
        {
            return InvalidDateReplacement;
        }

        return outDate;
    }

    public virtual DateTime? Convert(in string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return InvalidDateReplacement;
        }

        // year "0000" indicates the "zero date", i. e. free of date semantic ("Datum frei")
        if (value.StartsWith("0000"))
        {
            return MinDateReplacement;
        }

        // year "9999" seems to be a similar thing. assume that too.
        if (value.StartsWith("9999"))
        {
            return MaxDateReplacement;
        }

        // assume standard data format yyyyMMdd
        return Convert(in value, "yyyyMMdd");
    }

    public static string ConvertToString(in DateTime? dateReplacement, in string format)
    {
        // A missing value is written as the literal "NULL", which TryParse reads back as null.
        return dateReplacement is not null ? dateReplacement.Value.ToString(format, CultureInfo.InvariantCulture) : "NULL";
    }

    public static string ConvertToStringDefault(in DateTime? dateReplacement)
    {
        return ConvertToString(dateReplacement, DefaultDateFormat);
    }

    public string ConvertToString(in DateTime? dateReplacement)
    {
        return ConvertToString(dateReplacement, DateFormat);
    }

    private static bool TryParse(in string text, out DateTime? dateReplacement, in string format)
    {
        // An empty or null text returns false, while the text "NULL" returns true with a null
        // result, so callers can tell an explicit null from bad input.
        if (string.IsNullOrEmpty(text))
        {
            dateReplacement = null;
            return false;
        }

        string trimmed = text.Trim();
        if (string.Equals(trimmed, "NULL", StringComparison.OrdinalIgnoreCase))
        {
            dateReplacement = null;
            return true;
        }

        // Surrounding whitespace is trimmed before this exact-format parse.
        bool status = DateTime.TryParseExact(trimmed, format, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime dt);
        dateReplacement = status ? dt : null;
        return status;
    }

    public static bool TryParseDefault(in string text, out DateTime? dateReplacement)
    {
        return TryParse(in text, out dateReplacement, DefaultDateFormat);
    }

    public static DateTime? Parse(in string value)
    {
        // The default yyyy-MM-dd format is used here, not the instance's DateFormat.
        if (!TryParseDefault(value, out DateTime? replacement))
            throw new ArgumentException($"Cannot parse date '{value}'");

        return replacement;
    }

    public bool TryParse(in string text, out DateTime? dateReplacement)
    {
        return TryParse(in text, out dateReplacement, DateFormat);
    }

    private static DateTime? ReplacementReadJson(in JsonReader reader)
    {
        string value = reader.ReadString();
        if (value == null)
        {
            return null;
        }

        // An unparseable string gives null rather than an error, and the setter then stores no
        // replacement.
        bool canParse = TryParse(in value, out DateTime? replacement, DefaultDateFormat);
        return canParse ? replacement : null;
    }

    private static void ReplacementWriteJson(in JsonWriter writer, in string name, in DateTime? replacement)
    {
        if (replacement.HasValue)
        {
            string strDate = ConvertToStringDefault(replacement);
            writer.Write(name, strDate);
        }
        else
        {
            writer.WriteNull(name);
        }
    }

    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        switch (member)
        {
            case "enabled":
                IsEnabled = reader.ReadBoolean();
                break;

            // The JSON keys come from the field names through nameof, so renaming these fields
            // changes the stored format.
            case nameof(minDateReplacement):
                MinDateReplacement = ReplacementReadJson(in reader);
                break;

            case nameof(maxDateReplacement):
                MaxDateReplacement = ReplacementReadJson(in reader);
                break;

            case nameof(invalidDateReplacement):
                InvalidDateReplacement = ReplacementReadJson(in reader);
                break;

            default:
                base.ReadJsonProperty(reader, member);
                break;
        }
    }

    public override void WriteJsonFields(JsonWriter writer)
    {
        base.WriteJsonFields(writer);
        // The raw nullable field is written, so an enabled converter writes null here rather than
        // true.
        writer.Write("enabled", isEnabled);

        string name1 = nameof(minDateReplacement);
        ReplacementWriteJson(in writer, in name1, in minDateReplacement);

        string name2 = nameof(maxDateReplacement);
        ReplacementWriteJson(in writer, in name2, in maxDateReplacement);

        string name3 = nameof(invalidDateReplacement);
        ReplacementWriteJson(in writer, in name3, in invalidDateReplacement);
    }
}
