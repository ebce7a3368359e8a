/*
 * Logical operator DTOs share this base, whose abstract ToModel override forces an OperatorLogical
 * result.
 */
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Logical;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Logical;

public abstract record OperatorLogicalDto : OperatorDto
{
    /// <summary>
    /// The covariant return type narrows the OperatorDto contract.
    /// </summary>
    public abstract override OperatorLogical ToModel(IAppObjectResolver resolver);
}
