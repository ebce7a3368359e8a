/*
 * Wraps a table name in a record that converts implicitly to that name string.
 */
namespace UiPath.ProcessMining.Core.ExternalDatabaseStructure;

public record ExternalTable(string TableName)
{
    public static implicit operator string(ExternalTable table) => table.TableName;
}
