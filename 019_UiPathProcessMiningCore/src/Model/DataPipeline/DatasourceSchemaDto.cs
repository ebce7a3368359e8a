namespace UiPath.ProcessMining.Core.Model.DataPipeline;

/// <summary>
/// Schema of one datasource (input table) as the data platform reports it.
/// </summary>
public record DatasourceSchemaDto;
