/*
 * Converts six-character hhmmss strings to TimeSpan values. ConvertToTimeOfDay treats null as no
 * value, turns "240000" into 23:59:59, maps blank input to midnight and otherwise parses strictly.
 * ConvertToTimeSpan returns null for blank input and rejects non-digits or any length other than
 * six.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Wellano.Extractors.Common
{
    public static class SapTimeConverter
    {
        public static TimeSpan? ConvertToTimeOfDay(in string? value)
        {
            if (value is null)
                return null;

            // Vertreibung der 24sten Stunde
            if ("240000".Equals(value, StringComparison.Ordinal))
                return new TimeSpan(23, 59, 59);

            // kein Zeitwert, Darstellung üblicherweise: "000000"
            // (Up to 6 characters may be entered, valid characters: 0-9, A-Z, a-z)
            if (value.All(char.IsWhiteSpace))
                return new TimeSpan(0);

            // ParseExact rejects anything outside hhmmss, for example "2460" or "126000", with a
            // FormatException.
            return TimeSpan.ParseExact(value, "hhmmss", CultureInfo.InvariantCulture);
        }

        public static TimeSpan? ConvertToTimeSpan(in string? value)
        {
            var length = value?.Length;

            if (value is null || value.All(char.IsWhiteSpace))
                return null;

            // The digit check runs before the length check, so "12:00" raises FormatException
            // while "1200" raises ArgumentOutOfRangeException.
            if (!value.All(char.IsNumber))
                throw new FormatException($"Invalid argument format to create a {nameof(TimeSpan)}: " + value);

            if (length != 6)
                throw new ArgumentOutOfRangeException($"Invalid argument range to create a {nameof(TimeSpan)}: " + value);

            int hour = int.Parse(value[..2]);
            int minute = int.Parse(value.Substring(2, 2));
            int second = int.Parse(value.Substring(4, 2));

            // Parts are not range-checked, so "250000" yields a span of 25 hours, where
            // ConvertToTimeOfDay would throw.
            return new TimeSpan(hour, minute, second);
        }
    }
}
