/*
 * Handles date values whose format is found from the data rather than fixed. The first non-empty
 * value passed to Convert fixes the source format, and the instance keeps it for every later call.
 * It does not have the base class's special handling of year 0000 and 9999.
 */
using System;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

public class SapDateConverterBw : SapDateConverter
{
    /// <summary>
    /// Set once on the first non-empty value and never reset, so later values in another layout
    /// fail to parse and yield InvalidDateReplacement.
    /// </summary>
    private string sourceFormat;

    public SapDateConverterBw(in DateTime minValidDate, in DateTime maxValidDate, in string dateFormat)
        : base(minValidDate, maxValidDate, dateFormat)
    {
    }

    private string DetermineSourceFormat(in string value)
    {
        // Only ten-character values are recognised. Position 2 is checked first for day- or
        // month-first layouts, then position 4 for year-first layouts. Any other shape throws
        // NotSupportedException.
        if (value.Length == 10)
        {
            switch (value[2])
            {
                case '.':
                    return "dd.MM.yyyy";
                case '/':
                    return "MM/dd/yyyy";
                case '-':
                    return "MM-dd-yyyy";
            }

            switch (value[4])
            {
                case '.':
                    return "yyyy.MM.dd";
                case '/':
                    return "yyyy/MM/dd";
                case '-':
                    return "yyyy-MM-dd";
            }
        }

        throw new NotSupportedException($"Cannot determine date format of '{value}'");
    }

    public override DateTime? Convert(in string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return InvalidDateReplacement;
        }

        if (string.IsNullOrEmpty(sourceFormat))
        {
            sourceFormat = DetermineSourceFormat(in value);
        }

        return Convert(in value, sourceFormat);
    }
}
