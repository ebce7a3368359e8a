/*
 * Reads the KPIs of an app model asynchronously, as a read-only collection.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Execution.PrecomputedValues;

public interface IKpisQueryExecutor
{
    Task<IReadOnlyCollection<KpiDto>> GetKpisAsync(AppModel appModel, CancellationToken cancellationToken);
}
