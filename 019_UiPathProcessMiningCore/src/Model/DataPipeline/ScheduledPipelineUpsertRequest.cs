using System.Text.Json.Serialization;
using ProcessMining.Aws.Instance.Bff.Core.Model.Data;
using ProcessMining.Aws.Instance.Bff.Core.Model.DataPipeline;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.Contracts.DataPipeline;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record ScheduledPipelineUpsertRequest
{
    public required ScheduledPipelineDto Pipeline { get; set; }

    /// <summary>
    /// System.Text.Json reads and writes this property through ScheduledDagRunParamsConverter
    /// rather than its default handling.
    /// </summary>
    [JsonConverter(typeof(ScheduledDagRunParamsConverter))]
    public required ScheduledDagRunParams DagParameters { get; set; }
}
