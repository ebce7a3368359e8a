/*
 * Models the SQL RIGHT call on a string expression and a length expression, with the same
 * bottom-up rewrite as Replace: children first, then vf on the result.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// A right string.
/// RIGHT(some-string, length)
/// </summary>
public record Right(IExpression StringExpression, IExpression Length): Node, IFunction
{
    public sealed override SqlFragment ToSql()
        => $"RIGHT({StringExpression}, {Length})";

    public bool IsAggregation => false;

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        IExpression stringExpression = StringExpression;
        if (StringExpression is not null)
        {
            stringExpression = (IExpression)StringExpression.HandleNode(vf);
            changed = changed || !ReferenceEquals(stringExpression, StringExpression);
        }

        IExpression length = Length;
        if (Length is not null)
        {
            length = (IExpression)Length.HandleNode(vf);
            changed = changed || !ReferenceEquals(length, Length);
        }

        // A new Right is built only when at least one child came back as a different instance;
        // otherwise vf gets this.
        return vf(changed ? new Right(stringExpression, length) : this);
    }
}
