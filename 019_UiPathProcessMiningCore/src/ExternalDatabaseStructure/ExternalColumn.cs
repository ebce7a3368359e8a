namespace UiPath.ProcessMining.Core.ExternalDatabaseStructure;

public record ExternalColumn(ExternalTable Table, string ColumnName)
{
    /// <summary>
    /// Names are joined unquoted: table "Cases", column "Id" gives "Cases.Id".
    /// </summary>
    public static implicit operator string(ExternalColumn column) => column.Table.TableName + "." + column.ColumnName;
}

/// <summary>
/// A column computed in a query (a CTE or derived table) rather than stored; it is an ExternalColumn.
/// </summary>
public record DerivedColumn(ExternalTable Table, string ColumnName) : ExternalColumn(Table, ColumnName);
