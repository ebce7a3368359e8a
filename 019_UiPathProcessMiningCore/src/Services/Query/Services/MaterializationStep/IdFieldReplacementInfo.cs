/*
 * Adapts field replacement to ID fields: the constructor hands the ID field and mapping table to
 * the base, and the override yields an ID-typed DTO.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class IdFieldReplacementInfo : FieldReplacementInfo
{
    public IdFieldReplacementInfo(IdField sourceField, string mappingTable)
        : base(sourceField, mappingTable) { }

    /// <summary>
    /// Built on each access from the base's column name and field id, with both trailing arguments
    /// left null.
    /// </summary>
    public override ColumnFieldDto NewFieldDto =>
        new IdFieldDto(NewColumnName, NewFieldId, (string)null, (FieldVisibility?)null);
}
