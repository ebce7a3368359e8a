/*
 * Looks up the data warehouse information for a single stage, by StageId.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Warehouse;

public interface IDataWarehouseInfoService
{
    DataWarehouseInfo GetDataWarehouseInfo(StageId id);
}
