/*
 * Lists the automation tables and builds the load query for any one of them from a tenant and
 * query settings.
 */
using UiPath.ProcessMining.Core.Common.Dto;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public interface IAutomationLoadQueries
{
    IEnumerable<string> AllTables { get; }
    IQuery GetQueryForTable(string table, TenantId tenantId, AutomationQuerySettings parameters);
    }
