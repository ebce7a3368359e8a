using UiPath.ProcessMining.Core.Apps.DataModel;

namespace UiPath.ProcessMining.Core.Apps;

public partial record ColumnFieldDto
{
    /// <summary>
    /// A field without an id takes its column's name as id and, without a display, the id as
    /// display name.
    /// </summary>
    public ColumnFieldDto(ColumnId name, DataKind kind, FieldId? id = null, string? display = null, FieldVisibility? fieldVisibility = null)
        : base(kind, id ?? new FieldId(name.Value), display, fieldVisibility)
    {
        Column = name;
    }
}
