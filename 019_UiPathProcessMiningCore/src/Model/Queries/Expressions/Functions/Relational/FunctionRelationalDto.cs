/*
 * Abstract DTO for relational functions, whose ToModel must return a FunctionRelational.
 */
namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Relational;

public abstract record FunctionRelationalDto : UnaryFunctionDto
{
    public abstract override FunctionRelational ToModel(IAppObjectResolver resolver);
}
