/*
 * Defines an is-null test on one operand: the DTO builds the model by resolving its operand, and
 * the model emits an is-null operator over the operand's AST expression.
 */
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Relational;

public sealed record FunctionIsNullDto : FunctionRelationalDto
{
    public override FunctionType Function => FunctionType.IsNull;

    public override FunctionIsNull ToModel(IAppObjectResolver resolver)
        => new(Id, Operand.ToModel(resolver));
}

public sealed record FunctionIsNull : FunctionRelational
{
    public FunctionIsNull(ExpressionNodeId? id, ExpressionNode operand)
        : base(id, FunctionType.IsNull, operand)
    {
    }

    /// <summary>
    /// A null operand gives true rather than null.
    /// </summary>
    public override bool MayReturnNull() => false;

    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => new IsNullOperator(Operand.ToAstExpression(resolver));
}
