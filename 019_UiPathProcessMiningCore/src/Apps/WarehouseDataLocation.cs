/*
 * Record that names a warehouse data location by its database name and schema.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record WarehouseDataLocation(string DatabaseName, string Schema);
