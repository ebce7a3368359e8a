/*
 * Function AST node usable in expressions and GROUP BY, with a flag for aggregation.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public interface IFunction : IExpression, IGroupByExpression
{
    bool IsAggregation { get; }
}
