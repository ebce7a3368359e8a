using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Text;

/// <summary>
/// Function <see cref="FunctionSubstring"/> to cut out a piece of text.
/// </summary>
public record FunctionSubstringDto : FunctionDto, IEquatable<FunctionSubstringDto>
{
    /// <inheritdoc />
    public override FunctionType Function { get; } = FunctionType.Substring;

    /// <summary>
    /// The expression to be sectioned down to a substring.
    /// </summary>
    [JsonRequired]
    public required ExpressionNodeDto Expression { get; init; }

    /// <summary>
    /// The start index in the original expression that marks the beginning of the substring. Note, that the string
    /// is 1-indexed (i.e. the first character has index 1).
    /// </summary>
    [JsonRequired]
    public required ExpressionNodeDto Start { get; init; }
    
    /// <summary>
    /// The maximum length of the substring to be cut out. Substrings beginning at the start index with a shorter
    /// length will remain shorter in the result. Negative values are treated as 0.
    /// </summary>
    [JsonRequired]
    public required ExpressionNodeDto Length { get; init; }
    
    /// <inheritdoc />
    public override HashSet<FieldId> UsedFields
    {
        get
        {
            // A set, so a field used by more than one argument is listed once. A new set is built
            // on every read, so changing the result does not touch this DTO.
            HashSet<FieldId> usedFields = new();
            // Fields of the text, start and length arguments are all collected, since any of them
            // can refer to a field.
            foreach (FieldId fieldId in Expression.UsedFields)
            {
                usedFields.Add(fieldId);
            }
            foreach (FieldId fieldId in Start.UsedFields)
            {
                usedFields.Add(fieldId);
            }
            foreach (FieldId fieldId in Length.UsedFields)
            {
                usedFields.Add(fieldId);
            }
            // Empty when no argument refers to a field, for example when all three are literals.
            return usedFields;
        }
    }

    /// <inheritdoc />
    public override FunctionSubstring ToModel(IAppObjectResolver resolver)
        => new FunctionSubstring(
            Id,
            Expression.ToModel(resolver),
            Start.ToModel(resolver),
            Length.ToModel(resolver)
        );
}
