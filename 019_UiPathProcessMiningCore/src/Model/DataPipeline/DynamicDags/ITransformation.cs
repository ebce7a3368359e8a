/*
 * Immutable records carrying the inputs for dynamic DAG generation: DynamicDagContext pairs an
 * IngestionContext with two callback URLs and an optional data platform kind.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Bpmn;


namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

/// <summary>
/// Lightweight context for dynamic DAG generation with all required parameters
/// </summary>
public record DynamicDagContext(
    IngestionContext AppContext,
    Uri CallbackBaseUrl,
    Uri StatusCallbackUrl,
    DataPlatformKind? DataPlatformKind);

/// <summary>
/// Identifiers and database name for one ingestion run; ProcessTreeId is the only nullable member.
/// </summary>
public record IngestionContext(
    TenantId TenantId,
    StageId StageId,
    AppId AppId,
    StageType StageType,
    ProcessTreeId? ProcessTreeId,
    IngestionId IngestionId,
    DatasetId InputDatasetId,
    string DatabaseName,
    PipelineOperationId OperationId,
    OrganizationId OrganizationId);
