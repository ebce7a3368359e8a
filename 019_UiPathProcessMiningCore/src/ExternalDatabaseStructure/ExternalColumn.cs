namespace UiPath.ProcessMining.Core.ExternalDatabaseStructure;

public record ExternalColumn(ExternalTable Table, string ColumnName)
{
    /// <summary>
    /// Names are joined unquoted: table "Cases", column "Id" gives "Cases.Id".
    /// </summary>
    public static implicit operator string(ExternalColumn column) => column.Table.TableName + "." + column.ColumnName;
}
