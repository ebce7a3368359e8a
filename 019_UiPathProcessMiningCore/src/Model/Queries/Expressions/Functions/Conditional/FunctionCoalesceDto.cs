/*
 * Serializable form of the coalesce function. UsedFields gathers the fields referenced by all
 * operands, and ToModel converts each operand DTO in order into a FunctionCoalesce that keeps this
 * Id.
 */
using System.Diagnostics;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Conditional;

public sealed record FunctionCoalesceDto : FunctionDto
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IReadOnlyCollection<ExpressionNodeDto> list = null!;

    public override FunctionType Function => FunctionType.Coalesce;

    [JsonRequired]
    public required IReadOnlyCollection<ExpressionNodeDto> List
    {
        get => this.list;
        init => this.list = value;
    }

    public override HashSet<FieldId> UsedFields
    {
        get
        {
            // The set drops duplicates, so a field referenced by several operands appears once.
            var result = new HashSet<FieldId>();
            foreach (var @field in this.List.SelectMany(x => x.UsedFields))
            {
                result.Add(@field);
            }

            return result;
        }
    }

    public override FunctionCoalesce ToModel(IAppObjectResolver resolver)
        => new (this.Id, [.. this.List.Select(x => x.ToModel(resolver))]);
}
