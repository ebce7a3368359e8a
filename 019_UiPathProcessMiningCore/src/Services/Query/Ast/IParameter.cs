/*
 * Constant AST parameter usable in expressions and GROUP BY; its value may be null.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public interface IParameter : IConstant, IExpression, IGroupByExpression
{
    object? Constant { get; }
}
