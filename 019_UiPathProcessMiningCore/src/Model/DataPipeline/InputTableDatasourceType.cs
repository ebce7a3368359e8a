/*
 * Source kind of an input table: File is 0 and Query is 1.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public enum InputTableDatasourceType
{
    File,
    Query
}
