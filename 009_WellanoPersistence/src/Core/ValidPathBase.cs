using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Wellano.Common;
using Wellano.Json;

namespace Wellano.Persistence.Core;

public abstract class ValidPathBase : IJsonSerializable, IEquatable<ValidPathBase>, IEquatable<ValidPath>, IEquatable<ValidLogPath>, IComparable<ValidPathBase>, IComparable<ValidPath>
{
    /// <summary>
    /// The separator is '\' on Windows and '/' elsewhere, so ToStringPath output differs by
    /// platform.
    /// </summary>
    private static readonly string PathSeparator = Path.DirectorySeparatorChar.ToString();

    /// <summary>
    /// Empty only between default construction and ReadJson. Every factory requires at least one
    /// segment.
    /// </summary>
    private string[] pathSegments;

    /// <summary>
    /// Ensure that each given element is valid for a persistence path.
    /// This is called from ReadJson after the segments have been deserialized from a stream.
    /// </summary>
    protected abstract void ValidateAll(string[] pathElements);

    /// <summary>
    /// Run any cleanup or modification operations on path segments.
    /// This is called from ReadJson after validation and from all other constructors for normal operation.
    /// </summary>
    protected abstract string[] Normalize(string[] pathElements);

    public override int GetHashCode()
    {
        // Structural hash with the default string comparer, which is ordinal and case-sensitive,
        // consistent with Equals. It does not agree with EqualsOrdIgnoreCase, so that comparison
        // must not be paired with this hash.
        return ((IStructuralEquatable)pathSegments).GetHashCode(EqualityComparer<string>.Default);
    }

    /// <summary>
    /// The number of path segments required for the path to be valid.
    /// </summary>
    public int SegmentCount => pathSegments.Length;

    /// <summary>
    /// The name of the item at the location of this path.
    /// </summary>
    public string ItemName => pathSegments[^1];

    /// <summary>
    /// PersistentPath requires a default constructor for json.Net deserialization.
    /// PersistentPath's ReadJson will populate fields by calling GetRawSegment.
    /// </summary>
    protected ValidPathBase()
    {
        // Until ReadJson runs, ItemName throws IndexOutOfRangeException and WriteJson fails on the
        // first element.
        pathSegments = Array.Empty<string>();
    }

    /// <summary>
    /// A base constructor for a path to any file or directory.
    /// </summary>
    protected ValidPathBase(string[] pathSegments)
    {
        // Normalize is a virtual call from the base constructor. It runs before the derived
        // constructor body, so overrides must not depend on derived fields.
        this.pathSegments = Normalize(pathSegments);
    }

    /// <summary>
    /// A base constructor for derived class ValidPath.
    /// </summary>
    protected ValidPathBase(string fileName) : this(new[] { fileName }) { }

    /// <summary>
    /// Return a path string joined with the platform's directory separator.
    /// </summary>
    public string ToStringPath()
    {
        // For example, ["a","b"] becomes "a/b" on Linux.
        return string.Join(PathSeparator, pathSegments);
    }

    public ValidPath GetPath()
    {
        // Drops the last segment and validates the rest as names. For a single-segment path the
        // array is empty, so this throws ArgumentNullOrEmptyException.
        return ValidPath.FromRawSegments(GetPathIter().ToArray());
    }

    public IEnumerable<string> GetPathIter()
    {
        return pathSegments.Take(SegmentCount - 1);
    }
            
    public IEnumerable<string> GetSegmentIter()
    {
        return pathSegments.Take(SegmentCount);
    }

    protected static void ValidateInternal(ArraySegment<string> pathElements, Action<string> validateSegment)
    {
        // Every caller is rejected on an empty window, including a zero-length array.
        if (0 == pathElements.Count)
        {
            throw new ArgumentNullOrEmptyException(nameof(pathElements));
        }

        // Enumerates only the Count elements starting at Offset, not the whole backing array.
        foreach (var elem in (IEnumerable<string>)pathElements)
        {
            validateSegment(elem);
        }
    }

    /// <summary>
    /// Populate the fields of this class instance. This should only be called immediately after object construction!
    /// </summary>
    public bool ReadJson(JsonReader reader)
    {
        // Only JsonException becomes false. Validation exceptions propagate. The field is assigned
        // only after validation succeeds, so a failure leaves it unchanged.
        try
        {
            var pathSegments = reader.ReadStrings().ToArray();
            ValidateAll(pathSegments);
            this.pathSegments = Normalize(pathSegments);
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }

    public void WriteJson(JsonWriter writer)
    {
        writer.WriteArrayStart();
        // Requires at least one segment. Segments are written in their stored order.
        writer.Write(pathSegments[0]);
        foreach (var s in pathSegments.Skip(1))
        {
            writer.Write(s);
        }
        writer.WriteArrayEnd();
    }

    public static void ValidatePathSegment(string name)
    {
        // Whitespace-only names are rejected together with null and empty ones.
        if (string.IsNullOrWhiteSpace(name))
        {
            throw new ArgumentNullOrEmptyException(nameof(name));
        }
        for (int i = 0, len = name.Length; len > i; ++i)
        {
            var chr = name[i];
            // Allowed characters are ASCII letters, digits, '_' and '-'. Dots, separators, commas,
            // spaces and non-ASCII characters are rejected.
            if ('a' > chr || 'z' < chr) // NOTE: We MUST be case-insensitive for the benefit of Windows users.
            {
                if ('A' > chr || 'Z' < chr)
                {
                    if ('0' > chr || '9' < chr)
                    {
                        if ('_' != chr && '-' != chr)
                        {
                            throw new ArgumentOutOfRangeException(nameof(name), name, $"Character '{chr}' is not allowed");
                        }
                    }
                }
            }
        }
    }

    public static T NewName<T>(string name) where T : ValidPathBase, new()
    {
        // Dispatch is on the exact type. Any other subclass gets NotImplementedException.
        if (typeof(T) == typeof(ValidPath))
        {
            return ValidPath.FromRawName(name) as T ?? throw new InvalidCastException("Could not cast new path to T.");
        }
        if (typeof(T) == typeof(ValidLogPath))
        {
            return ValidLogPath.FromRawName(name) as T ?? throw new InvalidCastException("Could not cast new path to T.");
        }
        throw new NotImplementedException("The path type could not be constructed.");
    }

    public static T NewName<T>(string[] segments) where T : ValidPathBase, new()
    {
        if (typeof(T) == typeof(ValidPath))
        {
            return ValidPath.FromRawSegments(segments) as T ?? throw new InvalidCastException("Could not cast new path to T.");
        }
        if (typeof(T) == typeof(ValidLogPath))
        {
            return ValidLogPath.FromRawSegments(segments) as T ?? throw new InvalidCastException("Could not cast new path to T.");
        }
        throw new NotImplementedException("The path type could not be constructed.");
    }

    #region Comparisons
    public bool Equals(ValidPath other)
    {
        return Equals((ValidPathBase)other);
    }

    public bool Equals(ValidLogPath other)
    {
        return Equals((ValidPathBase)other);
    }

    public bool Equals(ValidPathBase other)
    {
        if (other == null)
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        // Ordinal, case-sensitive comparison of the segments. The runtime type is not checked in
        // this overload.
        return pathSegments.SequenceEqual(other.pathSegments);
    }

    public bool EqualsOrdIgnoreCase(ValidPathBase other)
    {
        if (other == null)
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (SegmentCount != other.SegmentCount)
        {
            return false;
        }

        // Same count, and each segment equal under ordinal case-insensitive comparison.
        return Enumerable.Range(0, SegmentCount).All(i => pathSegments[i].Equals(other.pathSegments[i], StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// May be used by derrived classes to implement equality, though this is the slow path.
    /// </summary>
    protected bool EqualsInternal<T>(T other) where T : ValidPathBase
    {
        if (other == null)
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        return GetPathIter().SequenceEqual(other.GetPathIter()) && other.ItemName.Equals(ItemName);
    }

    /// <summary>
    /// Returns true if this path is semantically equal to the given object. Equal objects or objects that
    /// refer to the same path return true. If obj is null, then false is returned.
    /// </summary>
    /// <param name="obj">The object to compare to.</param>
    public override bool Equals(object? obj)
    {
        if (obj == null)
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        // The runtime types must match exactly before segments are compared.
        return obj.GetType() == GetType() && Equals((ValidPathBase)obj);
    }
    #endregion

    #region IComparable
    public int CompareTo(ValidPathBase other)
    {
        if (other == null)
        {
            // Null sorts before any path.
            return +1;
        }
        for (int i = 0; i < Math.Min(SegmentCount, other.SegmentCount); ++i)
        {
            // Invariant-culture order, not ordinal. For example, "a" sorts before "B" here, while
            // ordinal order puts 'B' first.
            var result = string.Compare(pathSegments[i], other.pathSegments[i], StringComparison.InvariantCulture);
            if (0 != result)
            {
                return result;
            }
        }
        // When one path is a prefix of the other, the shorter sorts first. For example, ["a"]
        // comes before ["a","b"].
        return SegmentCount - other.SegmentCount;
    }

    public int CompareTo(ValidPath other)
    {
        return CompareTo((ValidPathBase)other);
    }
    #endregion
}

public static class ValidPathExt
{
    public static string AsApiPath(this ValidPath p)
    {
        // For example, ["a","b"] becomes "a,b". Segments cannot contain ',', so the join is
        // unambiguous.
        return string.Join(",", p.GetSegmentIter());
    }

    /// <summary>
    /// Parse some raw octets from the payload of a logserv range response into valid path strings.
    /// 
    /// NOTE: This method exists to avoid as many GC allocations as possible.
    /// </summary>
    public static string[] IntoParts(this Span<byte> raw)
    {
        return IntoParts((ReadOnlySpan<byte>)raw);
    }

    /// <summary>
    /// Parse some raw octets from the payload of a logserv range response into valid path strings.
    /// 
    /// NOTE: This method exists to avoid as many GC allocations as possible.
    /// </summary>
    public static string[] IntoParts(this ReadOnlySpan<byte> raw)
    {
        // Empty input gives an empty array. A trailing comma adds no empty entry, but a leading or
        // doubled comma does. The resulting strings are not validated.
        var paths = new List<string>();
        while (!raw.IsEmpty)
        {
            var index = raw.IndexOf((byte)',');
            if (-1 == index)
            {
                // No comma remains, so the rest of the input is the final part.
                paths.Add(Wellano.Common.Encoding.Utf8NoPreamble.Instance.GetString(raw[..]));
                break;
            }
            paths.Add(Wellano.Common.Encoding.Utf8NoPreamble.Instance.GetString(raw[..index]));
            // Skips past the comma. The loop ends once nothing is left after it.
            raw = raw[(index + 1)..];
        }
        return paths.ToArray();
    }
}
