using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Database.Snowflake;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

/// <summary>
/// The automation app queries on SQL Server, where the insights tables are read in the warehouse's
/// own schema rather than through the dynamic tables of another database.
/// </summary>
public class SqlServerAutomationAppsQueries(IOptionsSnapshot<SnowflakeOptions> options)
    : SnowflakeAutomationAppsQueries(options)
{
    public override ITableName UseDynamicTable(ExternalTable table) => new TableName(table);
}
