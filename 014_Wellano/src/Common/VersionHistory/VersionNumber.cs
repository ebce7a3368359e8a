using System;
using System.Globalization;

namespace Wellano.Common.VersionHistory
{
    /// <summary>
    /// A four-part product version, for example 2024.10.30.35.
    /// </summary>
    public sealed record VersionNumber(ushort Major, ushort Minor, ushort Build, ushort Revision)
    {
        /// <summary>
        /// Parses "a.b.c.d"; leading zeros are allowed, so ToStringWithLeadingZeros reads back.
        /// </summary>
        public VersionNumber(string text) : this(0, 0, 0, 0)
        {
            var parts = (text ?? throw new ArgumentNullException(nameof(text))).Split('.');
            if (parts.Length != 4) throw new FormatException($"Version '{text}' must have four parts");
            Major = ushort.Parse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture);
            Minor = ushort.Parse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture);
            Build = ushort.Parse(parts[2], NumberStyles.None, CultureInfo.InvariantCulture);
            Revision = ushort.Parse(parts[3], NumberStyles.None, CultureInfo.InvariantCulture);
        }

        public override string ToString() => FormattableString.Invariant($"{Major}.{Minor}.{Build}.{Revision}");

        /// <summary>
        /// Each part padded to five digits, the width of the largest part, so that the text sorts
        /// like the version.
        /// </summary>
        public string ToStringWithLeadingZeros() => FormattableString.Invariant($"{Major:D5}.{Minor:D5}.{Build:D5}.{Revision:D5}");
    }
}
