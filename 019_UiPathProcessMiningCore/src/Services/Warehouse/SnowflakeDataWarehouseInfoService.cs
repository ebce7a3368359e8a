using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Warehouse;

/// <summary>
/// Any call to GetDataWarehouseInfo throws NotImplementedException.
/// </summary>
public class SnowflakeDataWarehouseInfoService : IDataWarehouseInfoService
{
    // Now this SnowflakeDataWarehouseInfoService should be used only in AS
    public DataWarehouseInfo GetDataWarehouseInfo(StageId id) =>
        throw new NotImplementedException("This method is implemented for AS only");
}
