/*
 * Models the GETDATE() call as a parameterless function node that is never an aggregation. ToSql
 * emits the fixed call text, and HandleNode passes this node straight to the visitor.
 */
using System.Text;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record GetDate : Node, IFunction
{
    public GetDate()
    {
    }

    protected override Type EqualityContract => typeof(GetDate);

    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql() => new SqlFragment("GETDATE()");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        return vf(!changed ? this : new GetDate());
    }
    
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("GetDate");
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
        // IsAggregation is constant, so this always appends "IsAggregation = False" after whatever
        // Node prints.
        builder.Append("IsAggregation = ");
        builder.Append(IsAggregation.ToString());
        return true;
    }

    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// Equality and hash rely only on Node and the record type, so two GetDate nodes are equal
    /// unless Node's own state differs.
    /// </summary>
    public virtual bool Equals(GetDate? other) => ReferenceEquals(this, other) || base.Equals(other);

    protected GetDate(GetDate original)
    : base(original)
    {
    }
}
