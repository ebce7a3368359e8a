/*
 * Checks asynchronously whether a table with the given name exists.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Services.TableInformation;

public interface ITableInformationService
{
    Task<bool> TableExists(string tableName, CancellationToken cancellationToken);
}
