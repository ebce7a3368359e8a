namespace UiPath.ProcessMining.Core.Entities;

[StronglyTypedId(Template.String)]
public readonly partial struct PipelineJobId;
