namespace UiPath.ProcessMining.Core.Model.DataPipeline;

/// <summary>
/// Status of a dataset as the data platform reports it.
/// </summary>
public record DatasetStatusDto;
