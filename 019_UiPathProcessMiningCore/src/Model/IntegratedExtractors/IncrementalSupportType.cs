/*
 * How incremental loading is supported; NotSupported is 0.
 */
namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

public enum IncrementalSupportType
{
    NotSupported,
    ExtractionServiceConfigured,
    UserConfigured
}
