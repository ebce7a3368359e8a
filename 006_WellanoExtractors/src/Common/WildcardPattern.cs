/*
 * Turns a space-separated list of wildcard terms into one case-insensitive, culture-invariant
 * regex. Match reports whether any term matches anywhere in the value.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Wellano.Extractors.Common;

public sealed class WildcardPattern
{
    private readonly Regex regex;

    private WildcardPattern(Regex regex)
    {
        this.regex = regex;
    }

    public static WildcardPattern Create(string query)
    {
        // Runs of spaces count as one separator, so an empty or all-space query gives no terms.
        var queries = query.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        var regex = BuildRegexMultiple(queries);
        return new(regex);
    }

    private static Regex BuildRegexMultiple(string[] queries)
    {
        StringBuilder builder = new();

        foreach (var query in queries)
        {
            // Terms are joined by alternation, so the pattern matches when any single term does.
            if (builder.Length > 0)
            {
                builder.Append('|');
            }

            builder.Append('(');
            foreach (var c in query)
            {
                // Only * is a wildcard and becomes .*; every other character, including ? and .,
                // is escaped to match itself.
                if (c == '*')
                {
                    builder.Append('.');
                    builder.Append('*');
                }
                else
                {
                    builder.Append(Regex.Escape(c.ToString()));
                }
            }

            builder.Append(')');
        }

        // No ^ or $ anchors are added, so a term can match inside a value: "MA* KN" builds
        // (MA.*)|(KN), which matches "ACKNOWLEDGE".
        return new(builder.ToString(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    }

    private static Regex BuildRegex(string query)
    {
        StringBuilder builder = new();
        foreach (var c in query)
        {
            if (c == '*')
            {
                builder.Append('.');
                builder.Append('*');
            }
            else
            {
                builder.Append(Regex.Escape(c.ToString()));
            }
        }

        return new(builder.ToString(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    }

    public bool Match(string value)
    {
        // With no terms the pattern is empty, and an empty pattern matches every value.
        var fieldMatch = regex.Match(value);
        return fieldMatch.Success;
    }
}
