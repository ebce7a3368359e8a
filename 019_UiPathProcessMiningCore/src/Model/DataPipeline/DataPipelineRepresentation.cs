/*
 * Defines the data pipeline request and response records and a custom JSON converter for run
 * parameters. Reading deserializes into a private mirror record and copies its fields into
 * RunParams. Writing serializes an anonymous object in which the two callback URLs are placed
 * inside the PipelineParams dictionary under fixed keys rather than as separate properties, and
 * null entries are dropped.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record PipelineCreateResponse(long Id, string DagId);

public record PipelineConfig(string Name, string Description, string Owner, TaskConfig[] TasksConfig)
{
    public string? ScheduleInterval { get; set; }
    public DateTime? StartDate { get; set; }
}

public record TaskConfig(string Name, DdagTaskType Type, string[] DependentTasks);

[JsonConverter(typeof(RunParamsConverter))]
public record RunParams(
    StageId EltWorkspaceId,
    DatasetId? InputDatasetId,
    DatasinkId? OutputDataSinkId,
    bool IsBlockingCall,
    IDictionary<string, IPipelineTaskParams> PipelineParams,
    Uri? CallbackBaseUrl = null,
    Uri? StatusCallbackUrl = null,
    DataPlatformKind? DataPlatformKind = null
);

public record ScheduledDagRunParams(Uri? CallbackBaseUrl, IDictionary<string, IPipelineTaskParams> TaskParams);

public class RunParamsConverter : JsonConverter<RunParams>
{
    public override RunParams Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // A JSON null literal deserializes to null and is rejected here.
        var data = JsonSerializer.Deserialize<RunParamsData>(ref reader, options) ?? throw new InvalidOperationException();
        return new RunParams(
            data.EltWorkspaceId,
            data.InputDatasetId,
            data.OutputDataSinkId,
            data.IsBlockingCall,
            data.PipelineParams,
            data.CallbackBaseUrl,
            data.StatusCallbackUrl,
            data.DataPlatformKind);
    }

    /// <summary>
    /// RunParams carries the converter attribute, so deserializing it directly would re-enter this
    /// converter; this attribute-free copy with the same members uses default deserialization.
    /// </summary>
    private record RunParamsData(
        StageId EltWorkspaceId,
        DatasetId? InputDatasetId,
        DatasinkId? OutputDataSinkId,
        bool IsBlockingCall,
        IDictionary<string, IPipelineTaskParams> PipelineParams,
        Uri? CallbackBaseUrl = null,
        Uri? StatusCallbackUrl = null,
        DataPlatformKind? DataPlatformKind = null
    );

    public override void Write(Utf8JsonWriter writer, RunParams value, JsonSerializerOptions options)
    {
        var reservedKeys = new[] { "callback_base_url", "status_callback_url" };
        // These keys would collide with the entries appended below, so the write is refused before
        // anything is emitted.
        if (reservedKeys.Any(value.PipelineParams.ContainsKey))
            throw new InvalidOperationException("PipelineParams contains reserved keys");

        // For example, PipelineParams {"a": p} with only CallbackBaseUrl set yields {"a": p,
        // "callback_base_url": url}. The Where filter also removes any task entry whose value is
        // null.
        var writtenVersion = new
        {
            value.EltWorkspaceId,
            value.InputDatasetId,
            value.OutputDataSinkId,
            value.IsBlockingCall,
            value.DataPlatformKind,
            PipelineParams = value.PipelineParams
                .Select(kvp => new KeyValuePair<string, object?>(kvp.Key, kvp.Value))
                .Concat([
                    new KeyValuePair<string, object?>("callback_base_url", value.CallbackBaseUrl),
                    new KeyValuePair<string, object?>("status_callback_url", value.StatusCallbackUrl),
                ])
                .Where(kvp => kvp.Value != null)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value)
        };

        // The anonymous object is wrapped as a JSON node and then written with the caller's
        // options.
        var json = JsonValue.Create(writtenVersion) ?? throw new InvalidOperationException();
        json.WriteTo(writer, options);
    }
}
