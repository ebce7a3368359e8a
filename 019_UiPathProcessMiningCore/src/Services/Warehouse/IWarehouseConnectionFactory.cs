/*
 * Returns a delegate that asynchronously produces IDbConnection instances for one connection
 * string.
 */
namespace UiPath.ProcessMining.Core.Services.Warehouse
{
    public interface IWarehouseConnectionFactory
    {
        Func<Task<System.Data.IDbConnection>> GetConnectionFactoryFunc(string connectionString);
    }
}
