/*
 * Holds a piece of SQL text built through a SqlFragmentInterpolator, with helpers to join
 * fragments and to normalise their whitespace.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public partial record SqlFragment
{
    public SqlFragment(SqlFragmentInterpolator interpolator)
    {
        Interpolator = interpolator;
    }

    public SqlFragment(string sql = "") : this(new SqlFragmentInterpolator(sql))
    {
    }

    /// <summary>
    /// Trims the text, then collapses each run of spaces and newlines that contains a newline into
    /// a single newline; for example "a  \n\n  b" becomes "a\nb".
    /// </summary>
    public string Sql => NewlineBetweenWhitespaceRegex().Replace(Interpolator.GetFormattedText().Trim(), "\n");

    private SqlFragmentInterpolator Interpolator { get; }

    /// <summary>
    /// Appends the raw builder text, without the trimming and collapsing that Sql applies.
    /// </summary>
    public void AppendTo(StringBuilder builder) => builder.Append(Interpolator.Builder);

    [return: NotNullIfNotNull(nameof(fragments))]
    public static SqlFragment? Join(string text, IEnumerable<SqlFragment>? fragments)
    {
        if (fragments is null) return null;

        // OfType drops null entries, so null nodes from the INode overload are skipped rather than
        // joined as empty text.
        var subFragments = fragments.OfType<SqlFragment>()
            .Select(f => f.Interpolator.Builder);

        var result = new SqlFragmentInterpolator();
        result.Builder.AppendJoin(text, subFragments);
        return new(result);
    }

    [return: NotNullIfNotNull(nameof(fragments))]
    public static SqlFragment? Join(string text, IEnumerable<INode>? fragments)
        => Join(text, fragments?.Select(x => x?.ToSql()));

    public static SqlFragment? Optional(SqlFragmentInterpolator interpolator)
        => interpolator.HasNull ? null : new(interpolator);

    [GeneratedRegex(@"[ ]*(\n[ ]*)+")]
    private static partial Regex NewlineBetweenWhitespaceRegex();
}
