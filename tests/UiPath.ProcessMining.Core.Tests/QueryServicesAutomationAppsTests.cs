using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.Automation;
using UiPath.ProcessMining.Database.Snowflake;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// The automation app listings compiled to Snowflake SQL.
/// </summary>
public class QueryServicesAutomationAppsTests
{
    private sealed class Options : IOptionsSnapshot<SnowflakeOptions>
    {
        public SnowflakeOptions Value { get; } = new() { Db = "PMC" };
        public SnowflakeOptions Get(string? name) => name == "InsightsStagingDb" ? new() { Db = "STG" } : Value;
    }

    [Fact]
    public void AvailableProcessesReadTheDynamicTableAndEscapeTheSearchTerm()
    {
        var query = new SnowflakeAutomationAppsQueries(new Options())
            .GetQueryAutomationAppAvailableProcessesForFolder(new TenantId(Guid.NewGuid()), 7, "50%", 20, 10);
        var command = new DataQueryCompiler(new SnowflakeTransformerService()).Compile(query, CancellationToken.None);
        var parameters = (Dapper.SqlMapper.IParameterLookup)command.Parameters!;

        Assert.Contains("LEFT OUTER JOIN \"PMC\".\"DT_STG\".\"ROBOTLOGS_MESSAGE_COUNT\" ON", command.CommandText);
        Assert.Contains("WHERE (LOWER(\"JOBS\".\"TENANTKEY\") = :3 AND \"JOBS\".\"FOLDERID\" = :4)", command.CommandText);
        Assert.EndsWith("WHERE \"all_processes_and_jobs\".\"DISPLAYNAME\" ILIKE :1 ESCAPE :2\n"
            + "GROUP BY \"all_processes_and_jobs\".\"PROCESSNAME\"\nLIMIT :5 OFFSET :6", command.CommandText);
        Assert.Equal(["%50^%%", "^", 10, 20], new[] { "1", "2", "5", "6" }.Select(n => parameters[n]));
    }
}
