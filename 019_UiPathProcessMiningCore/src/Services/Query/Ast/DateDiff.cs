/*
 * Renders a DATEDIFF call between start and end expressions, writing the date part as its enum
 * member name.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public partial record DateDiff(DateTimePart Part, IExpression StartingDateTime, IExpression EndingDateTime) : Node, IFunction
{
    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql()
    {
        return $"DATEDIFF({new SqlFragment(Part.ToString())}, {StartingDateTime.ToSql()}, {EndingDateTime.ToSql()})";
    }
}
