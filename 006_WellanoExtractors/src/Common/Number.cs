/*
 * Holds a decimal as the value of a number parameter, compared by value and formatted with the
 * invariant culture unless a format or provider is given.
 */
using System;
using System.Globalization;

namespace Wellano.Extractors.Common
{
    /// <summary>
    /// The value of a number runtime parameter.
    /// </summary>
    public readonly struct Number : IEquatable<Number>, IFormattable
    {
        public Number(decimal value)
        {
            Value = value;
        }

        public decimal Value { get; }

        public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out Number? number)
        {
            // On failure number becomes null and false is returned; the style and provider decide
            // which text counts as a number.
            number = decimal.TryParse(s, style, provider, out var value) ? new Number(value) : null;
            return number.HasValue;
        }

        public static implicit operator decimal(Number number) => number.Value;

        public bool Equals(Number other) => Value == other.Value;

        public override bool Equals(object? obj) => obj is Number other && Equals(other);

        public override int GetHashCode() => Value.GetHashCode();

        public string ToString(string? format, IFormatProvider? formatProvider) => Value.ToString(format, formatProvider);

        public string ToString(IFormatProvider provider) => Value.ToString(provider);

        /// <summary>
        /// The invariant culture keeps the text independent of machine settings, so 1.5 prints as
        /// "1.5" even where the current culture writes a comma.
        /// </summary>
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }
}
