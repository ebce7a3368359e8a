/*
 * Renders a TIMESTAMPDIFF call from a unit node and two argument expressions, kept in that order.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public partial record TimeStampDiff(ITimeStampDiffUnit Unit, IExpression Argument1, IExpression Argument2) : Node, IFunction
{
    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql()
    {
        return $"TIMESTAMPDIFF({Unit}, {Argument1}, {Argument2})";
    }
}
