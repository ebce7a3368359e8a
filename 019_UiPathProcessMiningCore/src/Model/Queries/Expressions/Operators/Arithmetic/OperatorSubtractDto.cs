/*
 * Turns a subtract-operator data transfer record into its model, converting both operands with the
 * same resolver and carrying Id over unchanged.
 */
using System;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;

public sealed record OperatorSubtractDto : OperatorDto, IEquatable<OperatorSubtractDto>
{
    public override OperatorType Operation => OperatorType.Subtract;

    public override OperatorSubtract ToModel(IAppObjectResolver resolver) =>
        new(
            Id,
            Left.ToModel(resolver),
            Right.ToModel(resolver)
        );
}
