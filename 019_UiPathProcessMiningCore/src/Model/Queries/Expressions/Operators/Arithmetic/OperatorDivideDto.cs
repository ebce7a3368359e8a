/*
 * Turns a divide-operator data transfer record into its model, converting the left and right
 * operands with the same resolver and keeping Id.
 */
using System;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;

public sealed record OperatorDivideDto : OperatorDto, IEquatable<OperatorDivideDto>
{
    public override OperatorType Operation => OperatorType.Divide;

    public override OperatorDivide ToModel(IAppObjectResolver resolver) =>
        new(
            Id,
            Left.ToModel(resolver),
            Right.ToModel(resolver)
        );
}
