/*
 * Serialized form of the if function. The guard and the true branch are required in JSON, while
 * the false branch may be left out. ToModel converts each child that is present, using the same
 * resolver, into a FunctionIf.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Conditional;

public record FunctionIfDto : FunctionDto
{
    public override FunctionType Function => FunctionType.If;

    [JsonRequired]
    public required ExpressionNodeDto Guard { get; init; }

    [JsonRequired]
    public required ExpressionNodeDto WhenTrue { get; init; }

    public ExpressionNodeDto? WhenFalse { get; init; }

    public override HashSet<FieldId> UsedFields
        => Guard.UsedFields
            .Concat(WhenTrue.UsedFields)
            .Concat(WhenFalse?.UsedFields ?? [])
            .ToHashSet();

    public override FunctionIf ToModel(IAppObjectResolver resolver)
        => new(
            Id,
            Guard.ToModel(resolver),
            WhenTrue.ToModel(resolver),
            WhenFalse?.ToModel(resolver));
}
