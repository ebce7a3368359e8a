using System;

namespace Wellano.Web;

/// <summary>
/// MIME media type and sub type as used in HTTP(S) for identification of content type.
/// </summary>
public readonly struct HttpMimeType : IEquatable<HttpMimeType>
{
    /// <summary>
    /// Gets the media type.
    /// </summary>
    public MimeType Type { get; }

    /// <summary>
    /// Gets the media subtype.
    /// </summary>
    public MimeSubType SubType { get; }

    /// <summary>
    /// Gets the embedded character set if any (or <see cref="string.Empty"/>, if none).
    /// </summary>
    public string CharSet { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpMimeType"/> structure.
    /// </summary>
    public HttpMimeType(MimeType type, MimeSubType subType, string charSet)
    {
        Type = type;
        SubType = subType;
        CharSet = charSet;
    }

    /// <summary>
    /// Overridden. Returns a string representation of the content type.
    /// </summary>
    /// <returns>
    /// The string form of the content type, in the form "type/subtype".
    /// </returns>
    public override string ToString()
    {
        // CharSet is left out, so values that differ only in charset print the same text.
        return $"{Type}/{SubType}";
    }

    /// <summary>
    /// Determines equalness to another <see cref="HttpMimeType"/> instance.
    /// </summary>
    /// <param name="other">The <see cref="HttpMimeType"/> to compare to.</param>
    /// <returns>
    /// True, if both HTTP MIME media types are equal.
    /// </returns>
    public bool Equals(HttpMimeType other)
    {
        // An empty or null CharSet on either side matches any charset. So a value with charset
        // "utf-8" equals one with none, and so does one with "latin1", yet those two are unequal
        // to each other. Two non-empty charsets compare ordinally, so "utf-8" and "UTF-8" differ.
        return Type == other.Type &&
            SubType == other.SubType &&
            (CharSet == other.CharSet || string.IsNullOrEmpty(other.CharSet) || string.IsNullOrEmpty(CharSet));
    }

    /// <summary>
    /// Overridden. Determines equalness to a given object.
    /// </summary>
    /// <param name="obj">The object to compare to.</param>
    /// <returns>
    /// True, if the object is a <see cref="HttpMimeType"/> and all properties are equal.
    /// </returns>
    public override bool Equals(object? obj)
    {
        return obj is HttpMimeType mt && Equals(mt);
    }

    /// <summary>
    /// Overridden. Returns a hash combined from all relevant properties' hash codes.
    /// </summary>
    /// <returns>
    /// The hash.
    /// </returns>
    public override int GetHashCode()
    {
        // Lets the multiply wrap on overflow even if the build turns on checked arithmetic.
        unchecked
        {
            // CharSet is not hashed, since an empty charset equals any charset.
            int ret = (int)Type; ret = ret * 397 ^ (int)SubType;
            return ret;
        }
    }
}
