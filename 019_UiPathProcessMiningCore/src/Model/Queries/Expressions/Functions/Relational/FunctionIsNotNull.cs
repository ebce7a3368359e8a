/*
 * Defines a not-null test on one operand: the DTO turns into the model through the resolver, and
 * the model becomes a negated is-null node in the query AST.
 */
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Relational;

public sealed record FunctionIsNotNullDto : FunctionRelationalDto
{
    public override FunctionType Function => FunctionType.IsNotNull;

    public override FunctionIsNotNull ToModel(IAppObjectResolver resolver)
        => new(Id, Operand.ToModel(resolver));
}

public sealed record FunctionIsNotNull : FunctionRelational
{
    public FunctionIsNotNull(ExpressionNodeId? id, ExpressionNode operand)
        : base(id, FunctionType.IsNotNull, operand)
    {
    }

    /// <summary>
    /// Yields true or false even for a null operand.
    /// </summary>
    public override bool MayReturnNull() => false;

    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => new Not(new IsNullOperator(Operand.ToAstExpression(resolver)));
}
