namespace UiPath.ProcessMining.Core.Model.DataPipeline;

[StronglyTypedId(Template.Long)]
public readonly partial struct DatasourceId;
