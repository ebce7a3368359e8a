/*
 * Declares a row-count aggregate that renders as COUNT_BIG(*), which returns bigint so large
 * counts do not overflow int. It has no children, so HandleNode only hands this instance to the
 * visitor. Equality, hashing, copying and printing are written out by hand.
 */
using System.Text;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

// ==================================================
// ================= [Functions] ====================
// ==================================================
public record class CountStar : Node, IFunction
{
    protected override Type EqualityContract => typeof(CountStar);

    public bool IsAggregation => true;

    public override sealed SqlFragment ToSql() => new("COUNT_BIG(*)");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        return vf(changed ? new CountStar() : this);
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("CountStar");
        builder.Append(" { ");
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        if (base.PrintMembers(builder))
        {
            builder.Append(", ");
        }
        builder.Append("IsAggregation = ");
        // IsAggregation is always true here, so the dump always ends with IsAggregation = True.
        builder.Append(IsAggregation.ToString());
        return true;
    }

    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// The same instance short-circuits; otherwise the result comes from the base comparison.
    /// </summary>
    public virtual bool Equals(CountStar? other) => ReferenceEquals(this, other) || base.Equals(other);

    protected CountStar(CountStar original) : base(original)
    {
    }

    public CountStar()
    {
    }
}
