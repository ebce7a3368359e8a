/*
 * Base for two-operand operators. Subclasses supply only the operator token, and rendering places
 * it between both operands.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public abstract record BinaryInfixOperator(
    IExpression Lhs,
    IExpression Rhs) : Node, IExpression
{
    public abstract SqlFragment Operation();

    /// <summary>
    /// Sealed and parenthesised, so a + b renders as (a + b) and nested operators keep their
    /// grouping.
    /// </summary>
    public sealed override SqlFragment ToSql() =>
        new($"({Lhs} {Operation()} {Rhs})");
}
