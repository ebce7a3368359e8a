/*
 * Models the SQL REPLACE call over three child expressions, rendering them in argument order and
 * rewriting them through HandleNode. Rewriting is bottom-up: each non-null child is transformed
 * first, then vf receives either a rebuilt node or this same instance.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// A replace in string.
/// REPLACE(some-string, pattern-expression, replacement-expression)
/// </summary>
public record Replace(IExpression StringExpression, IExpression PatternExpression, IExpression ReplacementExpression): Node, IFunction
{
    public sealed override SqlFragment ToSql()
        => $"REPLACE({StringExpression}, {PatternExpression}, {ReplacementExpression})";

    public bool IsAggregation => false;

    /// <summary>
    /// A null child is passed through untouched. ReferenceEquals means a child that returns itself
    /// leaves the node unchanged, so vf sees the original instance and untouched subtrees keep
    /// their identity.
    /// </summary>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        IExpression stringExpression = StringExpression;
        if (StringExpression is not null)
        {
            stringExpression = (IExpression)StringExpression.HandleNode(vf);
            changed = changed || !ReferenceEquals(stringExpression, StringExpression);
        }

        IExpression patternExpression = PatternExpression;
        if (PatternExpression is not null)
        {
            patternExpression = (IExpression)PatternExpression.HandleNode(vf);
            changed = changed || !ReferenceEquals(patternExpression, PatternExpression);
        }

        IExpression replacementExpression = ReplacementExpression;
        if (ReplacementExpression is not null)
        {
            replacementExpression = (IExpression)ReplacementExpression.HandleNode(vf);
            changed = changed || !ReferenceEquals(replacementExpression, ReplacementExpression);
        }

        return vf(changed ? new Replace(stringExpression, patternExpression, replacementExpression) : this);
    }
}
