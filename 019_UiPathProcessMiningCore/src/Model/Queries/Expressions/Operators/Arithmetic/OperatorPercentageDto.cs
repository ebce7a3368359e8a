/*
 * Turns a percentage-operator data transfer record into an OperatorPercentage model, converting
 * both operands with the same resolver and carrying Id over unchanged.
 */
using System;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;

public sealed record OperatorPercentageDto : OperatorDto, IEquatable<OperatorPercentageDto>
{
    public override OperatorType Operation => OperatorType.Percentage;

    public override OperatorPercentage ToModel(IAppObjectResolver resolver) =>
        new(
            Id,
            Left.ToModel(resolver),
            Right.ToModel(resolver)
        );
}
