/*
 * Bundles a scheduled pipeline definition with its DAG run parameters into one upsert request
 * body.
 */
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Model.DataPipeline;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record ScheduledPipelineUpsertRequest
{
    public required ScheduledPipelineDto Pipeline { get; set; }

    /// <summary>
    /// System.Text.Json reads and writes this property through the named custom converter instead
    /// of its default handling.
    /// </summary>
    [JsonConverter(typeof(ScheduledDagRunParamsConverter))]
    public required ScheduledDagRunParams DagParameters { get; set; }
}
