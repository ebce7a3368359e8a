using UiPath.ProcessMining.Core.Apps.DataModel;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Identifies a column by its table name and column ID.
/// </summary>
public record TableColumnDto(string TableName, ColumnId ColumnName)
{
    /// <summary>
    /// Deconstructs the <see cref="TableColumnDto"/> into its table name and column name.
    /// </summary>
    public void Deconstruct(out string TableName, out ColumnId ColumnName)
        => (TableName, ColumnName) = (this.TableName, this.ColumnName);

    /// <summary>
    /// Gets the string representation of the column.
    /// </summary>
    public static implicit operator string(TableColumnDto tableColumn)
        => tableColumn.ToString();

    /// <inheritdoc />
    /// <remarks>
    /// Returns the full qualified <see cref="TableColumnDto"/> name
    /// in the form <c>TableName.ColumnName</c>.
    /// </remarks>
    public override string ToString()
        => $"{TableName}.{ColumnName}";
}
