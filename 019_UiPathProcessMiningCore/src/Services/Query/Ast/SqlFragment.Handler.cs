using System.Runtime.CompilerServices;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Lets an interpolated string become a SqlFragment directly, with the nodes in its holes bound
/// through SqlFragmentInterpolator, and a plain string become a raw fragment.
/// </summary>
[InterpolatedStringHandler]
public partial record SqlFragment
{
    public SqlFragment(int literalLength, int formattedCount)
        : this(new SqlFragmentInterpolator(literalLength, formattedCount))
    {
    }

    public void AppendLiteral(string s) => Interpolator.AppendLiteral(s);

    public void AppendFormatted<T>(T t) => Interpolator.AppendFormatted(t);

    public static implicit operator SqlFragment(string sql) => new(sql);
}
