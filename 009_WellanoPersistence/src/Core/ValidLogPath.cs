using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Wellano.Common;
using Wellano.Common.VersionHistory;
using Wellano.Common.Encoding;
using Wellano.Json;
using Wellano.Persistence.Extensions;

namespace Wellano.Persistence.Core;

/// <summary>
/// Represents a TIDE log path, i.e., a path that points to a log file.
/// </summary>
public sealed class ValidLogPath : ValidPathBase, IEquatable<ValidPath>
{
    // NOTE: MUST have a default constructor to be de-serialized by Json.Net!
    public ValidLogPath() { }

    /// <summary>
    /// Validation happens in the static factories before this runs. Normalize returns its input, so
    /// the given array becomes the stored segments.
    /// </summary>
    private ValidLogPath(string[] pathSegments) : base(pathSegments) { }

    private ValidLogPath(string name) : base(name) { }

    /// <summary>
    /// The string is parsed as a JSON array of segment strings, not as a single log name.
    /// </summary>
    public static explicit operator ValidLogPath(string json)
    {
        return FromJson(json);
    }

    public static explicit operator ValidLogPath(string[] segments)
    {
        return FromRawSegments(segments);
    }

    /// <summary>
    /// Create a valid path for log files from an array of path elements.
    /// </summary>
    /// <exception cref="ArgumentNullOrEmptyException">Throws if pathElements is null, or empty.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Throws if any path element is invalid.</exception>
    public static ValidLogPath FromRawSegments(params string[] pathElements)
    {
        // Rejecting null and zero length here keeps the last-element index below from being -1.
        if (pathElements == null || 0 == pathElements.Length)
        {
            throw new ArgumentNullOrEmptyException(nameof(pathElements));
        }
        
        // A single element is only the timestamp, so there is no prefix to check.
        if (1 < pathElements.Length)
        {
            // validate path _without_ the current log name
            ValidateInternal(new ArraySegment<string>(pathElements, 0, pathElements.Length - 1), ValidatePathSegment);
        }

        // Validate current log name specifically
        ValidateInternal(new ArraySegment<string>(pathElements, pathElements.Length - 1, 1), ValidateTimestamp);

        return new(pathElements);
    }

    /// <summary>
    /// Create a valid path for log files from an array of path elements.
    /// </summary>
    /// <exception cref="ArgumentNullOrEmptyException">Throws if pathElements is null, or empty.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Throws if any path element is invalid.</exception>
    public static ValidLogPath FromRawSegments(ArraySegment<string> pathElements)
    {
        // default(ArraySegment<string>) has Count 0, so it is rejected here before Array! is
        // dereferenced below.
        if (0 == pathElements.Count)
        {
            throw new ArgumentNullOrEmptyException(nameof(pathElements));
        }

        // Indices are relative to Offset. For example, Offset 2 and Count 3 check elements 2..3 as
        // names and element 4 as the timestamp.
        if (1 < pathElements.Count)
        {
            // validate path _without_ the current log name
            ValidateInternal(new ArraySegment<string>(pathElements.Array!, pathElements.Offset, pathElements.Count - 1), ValidatePathSegment);
        }

        // Validate current log name specifically
        ValidateInternal(new ArraySegment<string>(pathElements.Array!, pathElements.Offset + pathElements.Count - 1, 1), ValidateTimestamp);

        // Copies only the Count elements of the window, not the whole backing array.
        return new(pathElements.ToArray());
    }

    /// <summary>
    /// A log path below the application's name and version, named by the given UTC time, for
    /// example ["App", "4_2_0_1", "20240102T030405.678Z"].
    /// </summary>
    public static ValidLogPath WithUtcTimestampAndVersion(string name, DateTime utc, VersionNumber version)
    {
        return FromRawSegments([name, version.AsDirectoryName(), utc.ToString(@"yyyyMMdd'T'HHmmss'.'fff'Z'", CultureInfo.InvariantCulture)]);
    }

    public static ValidLogPath FromRawName(string fileName)
    {
        ValidateTimestamp(fileName);
        return new(fileName);
    }

    /// <summary>
    /// Each string of the JSON array becomes one segment, in order.
    /// </summary>
    public static ValidLogPath FromJson(string json)
    {
        using var sr = new StringReader(json);
        var jr = new JsonReader(sr);
        return new(jr.ReadStrings().ToArray());
    }

    /// <summary>
    /// Called from ReadJson and applies the same rule as FromRawSegments: plain names first,
    /// timestamp last.
    /// </summary>
    protected override void ValidateAll(string[] pathElements)
    {
        if (1 < pathElements.Length)
        {
            // validate path _without_ the current log name
            ValidateInternal(new ArraySegment<string>(pathElements, 0, pathElements.Length - 1), ValidatePathSegment);
        }

        // Validate current log name specifically
        ValidateInternal(new ArraySegment<string>(pathElements, pathElements.Length - 1, 1), ValidateTimestamp);
    }

    public static void ValidateTimestamp(string timestamp)
    {
        if (string.IsNullOrEmpty(timestamp))
        {
            throw new ArgumentNullOrEmptyException(nameof(timestamp));
        }
        // 8 date digits + 'T' + 6 time digits + '.' + 3 millisecond digits + 'Z' = 20 characters.
        const int fullLength = 8 + 1 + 6 + 1 + 3 + 1;
        if (fullLength != timestamp.Length)
        {
            throw new ArgumentOutOfRangeException(nameof(timestamp), timestamp, $"expected length of {fullLength} characters");
        }
        const char today = 'T';
        const char millis = '.';
        const char gmt = 'Z';
        // Only character classes are checked here, not calendar ranges. A month of 13 passes this
        // check and fails later in ParseExact with a FormatException.
        if (StringHelper.IsAsciiDigit(timestamp[0]) &&
            StringHelper.IsAsciiDigit(timestamp[1]) &&
            StringHelper.IsAsciiDigit(timestamp[2]) &&
            StringHelper.IsAsciiDigit(timestamp[3]) &&
            StringHelper.IsAsciiDigit(timestamp[4]) &&
            StringHelper.IsAsciiDigit(timestamp[5]) &&
            StringHelper.IsAsciiDigit(timestamp[6]) &&
            StringHelper.IsAsciiDigit(timestamp[7]) &&
            today == timestamp[8] &&
            StringHelper.IsAsciiDigit(timestamp[9]) &&
            StringHelper.IsAsciiDigit(timestamp[10]) &&
            StringHelper.IsAsciiDigit(timestamp[11]) &&
            StringHelper.IsAsciiDigit(timestamp[12]) &&
            StringHelper.IsAsciiDigit(timestamp[13]) &&
            StringHelper.IsAsciiDigit(timestamp[14]) &&
            millis == timestamp[15] &&
            StringHelper.IsAsciiDigit(timestamp[16]) &&
            StringHelper.IsAsciiDigit(timestamp[17]) &&
            StringHelper.IsAsciiDigit(timestamp[18]) &&
            gmt == timestamp[19])
        {
            /* A-OK! */
        }
        else
        {
            throw new ArgumentOutOfRangeException(nameof(timestamp), timestamp, $"expected format yyyyMMddTHHmmss.fffZ");
        }
    }

    /// <summary>
    /// AdjustToUniversal keeps the parsed value in UTC, so the result has Kind Utc.
    /// </summary>
    public DateTime GetUtcDateTime()
    {
        return DateTime.ParseExact(ItemName, @"yyyyMMdd'T'HHmmss'.'fff'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
    }

    /// <summary>
    /// AssumeUniversal without AdjustToUniversal converts the parsed UTC value to local time, so
    /// this returns a Kind Local value.
    /// </summary>
    public DateTime GetTimeStamp()
    {
        return DateTime.ParseExact(ItemName, @"yyyyMMdd'T'HHmmss'.'fff'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
    }

    /// <summary>
    /// Segments are kept exactly as given, including case.
    /// </summary>
    protected override string[] Normalize(string[] pathElements)
    {
        return pathElements;
    }

    /// <summary>
    /// Through the IEquatable&lt;ValidPath&gt; interface a log path always compares unequal. A
    /// direct call to the public Equals(ValidPath) resolves to ValidPathBase and compares segments.
    /// </summary>
    bool IEquatable<ValidPath>.Equals(ValidPath other)
    {
        return false;
    }

    #region Comparisons
    public static bool operator ==(ValidLogPath self, ValidLogPath other)
    {
        return self is null
            ? other is null
            : other is not null && self.Equals(other);
    }

    public static bool operator !=(ValidLogPath self, ValidLogPath other)
    {
        return self is null
            ? other is not null
            : other is null || !self.Equals(other);
    }

    /// <summary>
    /// Only another ValidLogPath can be equal. A ValidPath is never equal here, even with the same
    /// segments.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        return obj is ValidLogPath other && Equals(other);
    }

    /// <summary>
    /// The hash comes from the segments, matching the segment-wise Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    #endregion
}
