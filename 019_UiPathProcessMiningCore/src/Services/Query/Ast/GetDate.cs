using System.Text;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Function node with no arguments. It renders the database's current-date call, so the date comes
/// from the database when the query runs.
/// </summary>
public class GetDate : Node, IFunction
{
    public GetDate()
    {
    }

    protected override Type EqualityContract => typeof(GetDate);

    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql() => new SqlFragment("GETDATE()");

    /// <summary>
    /// This is a leaf node with no children to visit, so vf is applied to this instance itself.
    /// </summary>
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
        builder.Append("IsAggregation = ");
        builder.Append(IsAggregation.ToString());
        return true;
    }

    public static bool operator !=(GetDate? left, GetDate? right) => !(left == right);

    public static bool operator ==(GetDate? left, GetDate? right) => ReferenceEquals(left, right) || (left is not null && left.Equals(right));

    public override int GetHashCode() => base.GetHashCode();

    public override bool Equals(object? obj) => Equals(obj as GetDate);

    public sealed override bool Equals(Node? other) => Equals(this, other);

    /// <summary>
    /// GetDate has no members of its own, so two instances are equal whenever their Node base state
    /// is equal.
    /// </summary>
    public virtual bool Equals(GetDate? other) => ReferenceEquals(this, other) || base.Equals(other);

    public override GetDate __nd4d539afbf8bbae9094ab1c6() => new GetDate(this);

    protected GetDate(GetDate original)
    : base(original)
    {
    }
}
