namespace UiPath.ProcessMining.Core.Entities;

[StronglyTypedId(Template.Long)]
public readonly partial struct PipelineId;
