/*
 * Immutable record grouping a warehouse server, database, schema and role as strings.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record DataWarehouseInfo(
    string Server,
    string Database,
    string Schema,
    string Role
);
