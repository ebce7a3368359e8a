/*
 * Ingest-specific context for dynamic DAGs, built on the transform context.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

/// <summary>
/// Passes every parameter except IngestParams to the TransformDynamicDagContext constructor;
/// DbtContext is null when omitted.
/// </summary>
public record IngestDynamicDagContext(
    IngestionContext AppContext,
    Uri CallbackBaseUrl,
    Uri StatusCallbackUrl,
    DataPlatformKind? DataPlatformKind,
    IngestParams IngestParams,
    TransformOptions TransformOptions,
    PodRunContext PodRunContext,
    DbtContext? DbtContext = null
)
    : TransformDynamicDagContext(AppContext, CallbackBaseUrl, StatusCallbackUrl, DataPlatformKind, TransformOptions, PodRunContext, DbtContext);
