using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

/// <summary>
/// The stages of one app: the optional development stage and the published one.
/// </summary>
public record StageIds(StageId? DevelopmentStageId, StageId PublishedStageId);
