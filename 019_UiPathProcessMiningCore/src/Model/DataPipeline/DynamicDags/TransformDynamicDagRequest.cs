using Microsoft.AspNetCore.Mvc;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Apps;
using StageId = UiPath.ProcessMining.Core.Entities.StageId;

namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

/// <summary>
/// Locations and names for one transformation run. The two Prev URLs are the only nullable fields;
/// every other URL and name must be given. As a positional record, it compares by value, so two
/// contexts with identical fields are equal.
/// </summary>
public record DbtContext(
    string ProjectArchiveUrl,
    string? PrevDtbStateUrl,
    string NewDbtStateUrl,
    string? PrevRunResultsUrl,
    string NewRunResultsUrl,
    string OutdatedFilesUrl,
    string InvalidatedFilesUrl,
    string OutputArchiveUrl,
    string ProjectName,
    string OutputSchemaName,
    bool Incremental);

/// <summary>
/// Represents the context of a clone DAG request, including any additional parameters that may be required for the request
/// </summary>
public record CloneDynamicDagContext(
        IngestionContext AppContext,
        Uri CallbackBaseUrl,
        Uri StatusCallbackUrl,
        DataPlatformKind? DataPlatformKind,
        StageId SourceStageId,
        DatasetId SourceDatasetId,
        TransformOptions TransformOptions,
        PodRunContext PodRunContext,
        DbtContext DbtContext)
    : TransformDynamicDagContext(
            AppContext,
            CallbackBaseUrl,
            StatusCallbackUrl,
            DataPlatformKind,
            TransformOptions,
            PodRunContext,
            DbtContext),
      IEquatable<CloneDynamicDagContext>
{
    /// <summary>
    /// Gets the identifier for the stage from which data will be retrieved.
    /// </summary>
    public StageId SourceStageId { get; init; } = SourceStageId;

    /// <summary>
    /// Gets the identifier for the associated source dataset.
    /// </summary>
    public DatasetId SourceDatasetId { get; init; } = SourceDatasetId;
}
