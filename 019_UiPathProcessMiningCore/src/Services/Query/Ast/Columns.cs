/*
 * Defines the three column forms a select list can hold: an expression with an optional alias, a
 * bare star, and an alias-qualified star. Each renders itself through ToSql and takes part in a
 * rewrite pass through HandleNode. That pass first rewrites child nodes, then copies the record
 * only if a child came back as a different instance. The visitor vf is applied last, so it always
 * sees children that are already rewritten.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record ColumnExpression(IExpression Expression, ColumnAlias? Alias = null) : Node, IColumn
{
    public sealed override SqlFragment ToSql() => $"{Expression}{SqlFragment.Optional($" AS {Alias}")}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var shouldCreateNew = false;

        var Expression = this.Expression;
        if (this.Expression is not null)
        {
            Expression = (IExpression)Expression.HandleNode(vf);
            // The comparison is on the interface type, so it checks references, and a visitor
            // returning an equal but new instance still causes a copy.
            shouldCreateNew |= Expression != this.Expression;
        }

        var Alias = this.Alias;
        if (this.Alias is not null)
        {
            Alias = (ColumnAlias)Alias.HandleNode(vf);
            shouldCreateNew |= Alias != this.Alias;
        }

        return vf(shouldCreateNew ? new ColumnExpression(Expression, Alias) : this);
    }
}

public record ColumnStar : Node, IColumn
{
    public sealed override SqlFragment ToSql() => new("*");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var shouldCreateNew = false;

        // There are no children here, so vf receives this same instance.
        return vf(shouldCreateNew ? new ColumnStar() : this);
    }
}

public record AliasColumnStar(SingleIdentifier Alias) : Node, IColumn
{
    /// <summary>
    /// For example, alias t renders as the rendered SingleIdentifier followed by ".*".
    /// </summary>
    public sealed override SqlFragment ToSql() => $"{Alias}.*";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var shouldCreateNew = false;

        var Alias = this.Alias;
        if (this.Alias is not null)
        {
            Alias = (SingleIdentifier)Alias.HandleNode(vf);
            shouldCreateNew |= Alias != this.Alias;
        }

        return vf(shouldCreateNew ? new AliasColumnStar(Alias) : this);
    }
}
