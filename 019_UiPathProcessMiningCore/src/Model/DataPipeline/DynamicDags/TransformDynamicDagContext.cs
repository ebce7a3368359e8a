/*
 * Carries what a transform DAG run needs: the four base dynamic DAG values, passed straight to
 * DynamicDagContext, plus transform options and the pod run and dbt contexts.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

public record TransformDynamicDagContext(
    IngestionContext AppContext,
    Uri CallbackBaseUrl,
    Uri StatusCallbackUrl,
    DataPlatformKind? DataPlatformKind,
    TransformOptions TransformOptions,
    PodRunContext PodRunContext,
    DbtContext DbtContext) : DynamicDagContext(AppContext, CallbackBaseUrl, StatusCallbackUrl, DataPlatformKind);
