/*
 * Five error codes in upper snake case, with no explicit values.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public enum DataPipelineErrorCode
{
    TABLE_NOT_EXIST,
    SORTBY_NOT_EXIST,
    COLUMN_NOT_EXIST,
    DATA_WAREHOUSE_ERROR,
    DATASOURCE_NOT_LOADED,
}
