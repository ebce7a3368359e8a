using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Relational;

/// <summary>
/// Function <see cref="FunctionIn"/> to compare the values of different functions and literals.
/// </summary>
public sealed record FunctionInDto : FunctionDto, IEquatable<FunctionInDto>
{
    /// <inheritdoc />
    public override FunctionType Function
        => FunctionType.In;

    /// <summary>
    /// The value under investigation.
    /// </summary>
    [Newtonsoft.Json.JsonRequired]
    public required ExpressionNodeDto Value { get; init; }
    
    /// <summary>
    /// The expressions or literals to compare the value to.
    /// </summary>
    [Newtonsoft.Json.JsonRequired]
    public required IReadOnlyCollection<ExpressionNodeDto> List { get; init; }
    
    /// <inheritdoc />
    public override HashSet<FieldId> UsedFields
    {
        get
        {
            // A set, so a field used both by Value and by list entries, or by several entries, is
            // listed once.
            HashSet<FieldId> usedFields = new();
            foreach (FieldId fieldId in Value.UsedFields)
            {
                usedFields.Add(fieldId);
            }

            // Flattens the fields of every list entry. An empty list adds nothing, leaving only
            // the fields of Value.
            foreach (FieldId fieldId in List.SelectMany(x => x.UsedFields))
            {
                usedFields.Add(fieldId);
            }
            // A new set is built on every read.
            return usedFields;
        }
    }

    /// <inheritdoc />
    public override FunctionIn ToModel(IAppObjectResolver resolver)
        => new(Id, Value.ToModel(resolver), List.Select(x => x.ToModel(resolver)));
}
