using System;
using System.Globalization;

namespace ERPConnect
{
    /// <summary>
    /// An ABAP UTC time stamp (UTCLONG): 100 ns ticks since 0001-01-01 00:00:00 UTC. The default
    /// value is the initial time stamp, which has no date.
    /// </summary>
    public readonly struct AbapTimestamp : IEquatable<AbapTimestamp>
    {
        private const string TextFormat = "yyyy-MM-dd'T'HH:mm:ss.fffffff";

        private readonly long ticksPlusOne;

        private AbapTimestamp(long ticksPlusOne)
        {
            this.ticksPlusOne = ticksPlusOne;
        }

        public AbapTimestamp(DateTime utc)
            : this(utc.Ticks + 1)
        {
        }

        public bool IsInitial => ticksPlusOne == 0;

        /// <summary>
        /// Converts a packed time stamp YYYYMMDDhhmmss with up to seven decimals (TIMESTAMP,
        /// TIMESTAMPL). Zero gives the initial time stamp.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The digits are no valid date and time.</exception>
        public static AbapTimestamp FromPackedNumber(ref decimal packedNumber)
        {
            if (packedNumber == 0m)
            {
                return default;
            }

            decimal seconds = decimal.Truncate(packedNumber);
            long ticks = (long)((packedNumber - seconds) * TimeSpan.TicksPerSecond);
            var text = seconds.ToString("00000000000000", CultureInfo.InvariantCulture);
            if (!DateTime.TryParseExact(text, "yyyyMMddHHmmss", CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var dateTime))
            {
                throw new ArgumentOutOfRangeException(nameof(packedNumber), packedNumber, "is no valid time stamp");
            }

            return new AbapTimestamp(dateTime.AddTicks(ticks));
        }

        /// <summary>
        /// Parses the ISO form 2024-02-09T12:34:56.1234567 (fraction optional); blank text is the
        /// initial time stamp.
        /// </summary>
        /// <exception cref="FormatException"/>
        public static AbapTimestamp Parse(string text)
        {
            text = text?.Trim() ?? string.Empty;
            if (text.Length == 0)
            {
                return default;
            }

            var dateTime = DateTime.ParseExact(text, new[] { TextFormat, "yyyy-MM-dd'T'HH:mm:ss" }, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            return new AbapTimestamp(dateTime);
        }

        /// <summary>
        /// False for the initial time stamp.
        /// </summary>
        public bool TryToDateTime(out DateTime value)
        {
            value = IsInitial ? default : new DateTime(ticksPlusOne - 1, DateTimeKind.Utc);
            return !IsInitial;
        }

        public bool Equals(AbapTimestamp other) => ticksPlusOne == other.ticksPlusOne;

        public override bool Equals(object? obj) => obj is AbapTimestamp other && Equals(other);

        public override int GetHashCode() => ticksPlusOne.GetHashCode();

        public override string ToString() =>
            TryToDateTime(out var value) ? value.ToString(TextFormat, CultureInfo.InvariantCulture) : string.Empty;
    }
}
