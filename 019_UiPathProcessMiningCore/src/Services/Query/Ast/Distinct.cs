/*
 * Represents the DISTINCT keyword as a leaf AST node with no fields. ToSql emits the fixed text,
 * HandleNode only passes this node to the visitor, and equality depends solely on the record type
 * and Node.
 */
using System.Text;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Distinct : Node
{
    protected override Type EqualityContract => typeof(Distinct);

    public sealed override SqlFragment ToSql() => new SqlFragment("DISTINCT");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        return vf(!changed ? this : new Distinct());
    }
    
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("Distinct");
        builder.Append(" { ");
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder) => base.PrintMembers(builder);

    /// <summary>
    /// With no fields of its own, hash and equality come entirely from Node.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode();

    public virtual bool Equals(Distinct? other) => ReferenceEquals(this, other) || base.Equals(other);

    protected Distinct(Distinct original)
    : base(original)
    {
    }

    public Distinct()
    {
    }
}
