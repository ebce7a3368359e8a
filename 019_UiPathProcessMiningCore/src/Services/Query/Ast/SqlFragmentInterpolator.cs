using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Helper type that can be used to create a SqlFragment from an interpolated string, while support normal interpolation.
/// This approach is preferred over the fluent approach, since it results in SQL statements that are easier to read.
/// Regular interpolation cannot be used, since it will bypass binding the parameters present in the
/// expression classes.
/// https://learn.microsoft.com/en-us/dotnet/csharp/language-reference/builtin-types/interpolated-string-handler#write-an-interpolated-string-handler
/// </summary>
[InterpolatedStringHandler]
public record SqlFragmentInterpolator
{
    /// <summary>
    /// Replaced by a presized builder when the compiler uses the (literalLength, formattedCount)
    /// constructor.
    /// </summary>
    public StringBuilder Builder { get; init; } = new StringBuilder();

    /// <summary>
    /// Are used in a null-check.
    /// If a value is null, that means that null-aware expression should be applied in the expression.
    /// </summary>
    public bool HasNull { get; private set; }

    public SqlFragmentInterpolator()
    {
    }

    public SqlFragmentInterpolator(string s)
    {
        Builder.Append(s);
    }

    public SqlFragmentInterpolator(int literalLength, int formattedCount)
    {
        // Capacity covers only the literal parts; formattedCount is ignored, so the builder grows
        // as fragments are appended.
        Builder = new StringBuilder(literalLength);
    }

    public void AppendLiteral(string s) => Builder.Append(s);

    public void AppendFormatted<T>(T t)
    {
        switch (t)
        {
            case INode node:
                node.ToSql().AppendTo(Builder);
                break;
            case SqlFragment sqlFragment:
                sqlFragment.AppendTo(Builder);
                break;
            // A null hole appends nothing to the text; it only sets HasNull so the caller can pick
            // a null-aware form.
            case null:
                HasNull = true;
                break;
            default:
                // Anything that is neither a node nor a fragment is refused, so no value can reach
                // the text without going through its binding.
                throw new NotSupportedException(
                    "Appending 'raw' values is intentionally not implemented to ensure bindings are taken into account");
        }
    }

    internal string GetFormattedText() => Builder.ToString();
}
