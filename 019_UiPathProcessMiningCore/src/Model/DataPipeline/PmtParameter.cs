namespace UiPath.ProcessMining.Core.Model.DataPipeline;

/// <summary>
/// The class representing a single parameter for the FIRST step of the data pipeline.
/// If you need to add a new parameter, make sure to:
///   - add it to the appropriate subclass
///   - use the appropriate configuration value for it in the SetEnqueueParameters method of
///     DataIngestionHandler, StagingForSwitchEvent, and PipelineEnqueueOperation.
///   - (use it in your code)
/// </summary>
public record PmtParameter(string Attribute, string Value);
