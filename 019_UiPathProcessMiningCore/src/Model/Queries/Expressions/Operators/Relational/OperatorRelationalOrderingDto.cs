/*
 * Ordering relational operator DTOs share this base, whose ToModel must return an
 * OperatorRelationalOrdering.
 */
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational;

public abstract record OperatorRelationalOrderingDto : OperatorRelationalDto
{
    /// <summary>
    /// The covariant return type narrows what OperatorRelationalDto allows.
    /// </summary>
    public abstract override OperatorRelationalOrdering ToModel(IAppObjectResolver resolver);
}
