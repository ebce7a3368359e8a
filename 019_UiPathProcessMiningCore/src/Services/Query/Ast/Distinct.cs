using System.Text;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Keyword node with no members that always renders the bare DISTINCT keyword.
/// </summary>
public class Distinct : Node
{
    protected override Type EqualityContract => typeof(Distinct);

    public sealed override SqlFragment ToSql() => new SqlFragment("DISTINCT");

    /// <summary>
    /// There are no children, so vf is applied to this instance itself.
    /// </summary>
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

    public static bool operator !=(Distinct? left, Distinct? right) => !(left == right);

    public static bool operator ==(Distinct? left, Distinct? right) => ReferenceEquals(left, right) || (left is not null && left.Equals(right));

    public override int GetHashCode() => base.GetHashCode();

    public override bool Equals(object? obj) => Equals(obj as Distinct);

    public sealed override bool Equals(Node? other) => Equals(this, other);

    /// <summary>
    /// Two Distinct instances are equal whenever their Node base state is equal.
    /// </summary>
    public virtual bool Equals(Distinct? other) => ReferenceEquals(this, other) || base.Equals(other);

    public override Distinct __nd4d539afbf8bbae9094ab1c6() => new Distinct(this);

    protected Distinct(Distinct original)
    : base(original)
    {
    }

    public Distinct()
    {
    }
}
