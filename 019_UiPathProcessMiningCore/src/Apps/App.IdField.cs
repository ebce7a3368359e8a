/*
 * Defines a column field kind that adds no members and only forwards its constructor arguments to
 * ColumnField.
 */
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

public record IdField : ColumnField
{
    /// <summary>
    /// Arguments pass through unchanged, but record equality still tells an IdField apart from an
    /// equal-valued ColumnField.
    /// </summary>
    public IdField(IdFieldDto field,
                   bool exists,
                   ColumnDataType dataType,
                   bool isRestricted,
                   bool isUserConfiguredPrimaryKey,
                   Table table)
        : base(field, exists, dataType, isRestricted, isUserConfiguredPrimaryKey, table)
    {
    }
}
