using UiPath.ProcessMining.Core.Common.Dto;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

/// <summary>
/// The automation tables an app can load, each with the query AutomationDataQueries builds for it.
/// The settings' arguments are the transactions to load.
/// </summary>
public class AutomationDataLoadQueries : IAutomationLoadQueries
{
    private static readonly Dictionary<string, Func<TenantId, AutomationQuerySettings, IQuery>> Queries = new()
    {
        [TransformedDataSchema.AutomationEvents] = (t, s) => AutomationDataQueries.LoadAutomationEvents(t, s.Arguments, s.StartDate, s.EndDate),
        [TransformedDataSchema.QueueItems] = (t, s) => AutomationDataQueries.LoadQueueItems(t, s.Arguments, s.StartDate, s.EndDate),
        [TransformedDataSchema.ActionCenterTasks] = (t, s) => AutomationDataQueries.LoadActionCenterTasks(t, s.Arguments, s.StartDate, s.EndDate),
    };

    public IEnumerable<string> AllTables => Queries.Keys;

    public IQuery GetQueryForTable(string table, TenantId tenantId, AutomationQuerySettings parameters) =>
        Queries.TryGetValue(table, out var query)
            ? query(tenantId, parameters)
            : throw new ArgumentOutOfRangeException(nameof(table), table, "Not an automation table.");
}
