/*
 * Renders a DATEADD call that shifts the argument by an increment of the named date part.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public partial record DateAdd(DateTimePart Part, IExpression Increment, IExpression Argument) : Node, IFunction
{
    /// <summary>
    /// Wraps a plain integer in a constant node.
    /// </summary>
    public DateAdd(DateTimePart part, int increment, IExpression argument) : this(part, new ConstantInteger(increment), argument) { }
    
    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql()
    {
        return $"DATEADD({new SqlFragment(Part.ToString())}, {Increment.ToSql()}, {Argument})";
    }
}
