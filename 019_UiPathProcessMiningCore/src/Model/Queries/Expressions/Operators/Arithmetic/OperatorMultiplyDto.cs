/*
 * Turns a multiply-operator data transfer record into its model, converting both operands with the
 * same resolver and carrying Id over unchanged.
 */
using System;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;

public sealed record OperatorMultiplyDto : OperatorDto, IEquatable<OperatorMultiplyDto>
{
    public override OperatorType Operation => OperatorType.Multiply;

    public override OperatorMultiply ToModel(IAppObjectResolver resolver) =>
        new(
            Id,
            Left.ToModel(resolver),
            Right.ToModel(resolver)
        );
}
