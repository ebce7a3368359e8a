using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Apps.Optimizations;

public record OptimizationStringToNumberDto() : OptimizationHintDto
{
    /// <summary>
    /// The type of optimization, used to select the correct optimizer & dto
    /// </summary>
    public override OptimizationType Type => OptimizationType.OptimizeToIntColumn;

    /// <summary>
    /// The field being replaced
    /// </summary>
    public required FieldId OriginalFieldId { get; init; }

    /// <summary>
    /// The optimized version for <see cref="OriginalFieldId"/>
    /// </summary>
    public required FieldId ReplacementFieldId { get; init; }

    /// <summary>
    /// This field is used to suffix the table queried inside subqueries. 
    /// </summary>
    public required string MappingTableName { get; init; }
    
    public override OptimizationStringToNumber ToModel(AppModel application)
    {
        if (!application.Fields.TryGetValue(OriginalFieldId, out var originalField))
        {
            throw new ProcessAppModelFieldNotFoundException(OriginalFieldId);
        }

        // The replacement is looked up on the original field's table only. A replacement that
        // lives on another table is reported as not found even if the app has it, so both fields
        // always share one table.
        if (!originalField.Table.Fields.TryGetValue(ReplacementFieldId, out var optimizedField))
        {
            throw new ProcessAppModelFieldNotFoundException(ReplacementFieldId);
        }

        // MappingTableName is passed through unchecked.
        var optimization = new OptimizationStringToNumber(originalField, optimizedField, MappingTableName);
        return optimization;
    }
}
