/*
 * Holds one app type's descriptive metadata as an immutable record whose properties map to JSON
 * through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Apps
{
    /// <summary>
    /// The property: target puts each JsonProperty on the generated property, binding names like
    /// process_dashboards; the other members keep their own names.
    /// </summary>
    public record AppTypeMetadata(string Name, string Description, string Process, [property:JsonProperty(PropertyName = "process_dashboards")] string ProcessDashboards, [property: JsonProperty(PropertyName = "source_system")] string SourceSystem, [property: JsonProperty(PropertyName = "optional_tables")] List<string> OptionalTables, [property: JsonProperty(PropertyName = "datasource_type")] string DatasourceType);
}
