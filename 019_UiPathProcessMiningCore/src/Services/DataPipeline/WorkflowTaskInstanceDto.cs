namespace UiPath.ProcessMining.Core.Services.DataPipeline;

/// <summary>
/// One task run of a data pipeline workflow and its state.
/// </summary>
public record WorkflowTaskInstanceDto(string TaskId, string State);
