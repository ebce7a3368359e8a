using System;
using System.IO;
using System.Linq;
using Wellano.Common;
using Wellano.Json;

namespace Wellano.Persistence.Core;

/// <summary>
/// Represents a TIDE valid path, i.e., a path that points either to a log file or to a run file.
/// </summary>
public sealed class ValidPath : ValidPathBase, IEquatable<ValidLogPath>
{
    /// <summary>
    /// Leaves the segments empty until ReadJson fills them.
    /// </summary>
    public ValidPath() { }

    /// <summary>
    /// The path without segments: the base directory of a mapping.
    /// </summary>
    public static ValidPath Root => new();

    private ValidPath(string name) : base(name) { }

    private ValidPath(string[] segments) : base(segments) { }

    /// <summary>
    /// Every segment, including the last, must be a plain name. A timestamp segment fails because
    /// '.' is not allowed.
    /// </summary>
    protected override void ValidateAll(string[] pathElements)
    {
        ValidateInternal(new(pathElements, 0, pathElements.Length), ValidatePathSegment);
    }

    public static ValidPath FromRawName(string name)
    {
        ValidatePathSegment(name);
        return new(name);
    }

    public static ValidPath FromRawSegments(string[] path)
    {
        // An empty array is rejected by ValidateInternal with ArgumentNullOrEmptyException.
        ValidateInternal(new(path, 0, path.Length), ValidatePathSegment);
        return new(path);
    }

    public static ValidPath FromRawSegments(ArraySegment<string> path)
    {
        ValidateInternal(path, ValidatePathSegment);
        return new(path.ToArray());
    }

    public static ValidPath FromJson(string json)
    {
        using var sr = new StringReader(json);
        var jr = new JsonReader(sr);
        return new(jr.ReadStrings().ToArray());
    }

    /// <summary>
    /// Returns a new valid log path using the specified date and time.
    /// </summary>
    /// <param name="dt">The date and time to use in the returned log path.</param>
    /// <returns>A valid log path using the specified date and time.</returns>
    public ValidLogPath WithLog(DateTime dt)
    {
        // One slot more than this path, for the timestamp segment.
        var temp = new string[SegmentCount + 1];
        int i = 0;
        foreach (var elem in GetSegmentIter())
        {
            temp[i] = elem;
            ++i;
        }
        // dt is written as given, with a literal 'Z', so it should already be UTC.
        temp[i] = dt.ToString(@"yyyyMMdd'T'HHmmss'.'fff'Z'");
        // The whole result is validated again: this path's segments as names, the new last segment
        // as a timestamp.
        return ValidLogPath.FromRawSegments(temp);
    }

    public ValidLogPath WithLog(ValidLogPath log)
    {
        // All of log's segments, including its prefix, are appended after this path's segments.
        var temp = new string[SegmentCount + log.SegmentCount];
        int i = 0;
        foreach (var elem in GetSegmentIter())
        {
            temp[i] = elem;
            ++i;
        }
        foreach (var elem in log.GetSegmentIter())
        {
            temp[i] = elem;
            ++i;
        }
        return ValidLogPath.FromRawSegments(temp);
    }

    protected override string[] Normalize(string[] pathElements)
    {
        return pathElements;
    }

    /// <summary>
    /// Mirrors ValidLogPath: through IEquatable&lt;ValidLogPath&gt; a ValidPath always compares
    /// unequal.
    /// </summary>
    bool IEquatable<ValidLogPath>.Equals(ValidLogPath other)
    {
        return false;
    }

    #region Comparisons
    public static bool operator ==(ValidPath self, ValidPath other)
    {
        return self is null
            ? other is null
            : other is not null && self.Equals(other);
    }

    public static bool operator !=(ValidPath self, ValidPath other)
    {
        return self is null
            ? other is not null
            : other is null || !self.Equals(other);
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Only another ValidPath can be equal.
        return obj is ValidPath other && Equals(other);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    #endregion
}
