/*
 * Serializable form of Not: ToModel converts the operand and keeps the Id.
 */
namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Logical;

public sealed record FunctionNotDto : UnaryFunctionDto
{
    public override FunctionType Function => FunctionType.Not;

    public override FunctionNot ToModel(IAppObjectResolver resolver) => new (Id, this.Operand.ToModel(resolver));
}
