/*
 * Compiles automation app queries to SQL text and checks table qualification, parameter order and
 * search escaping for Snowflake and SQL Server. The two options types return staging settings only
 * for the named InsightsStagingDb options and other settings for any other name.
 */
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Generation;
using UiPath.ProcessMining.Core.Services.Query.Services.Automation;
using UiPath.ProcessMining.Database.Snowflake;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// The automation app listings compiled to Snowflake SQL.
/// </summary>
public class QueryServicesAutomationAppsTests
{
    /// <summary>
    /// For the staging name this gives database STG; for any other name it gives the main database
    /// PMC.
    /// </summary>
    private sealed class Options : IOptionsSnapshot<SnowflakeOptions>
    {
        public SnowflakeOptions Value { get; } = new() { Db = "PMC" };
        public SnowflakeOptions Get(string? name) => name == "InsightsStagingDb" ? new() { Db = "STG" } : Value;
    }

    /// <summary>
    /// For the staging name this gives database STG and schema S; for other names it gives empty
    /// options.
    /// </summary>
    private sealed class Monitor : IOptionsMonitor<SnowflakeOptions>
    {
        public SnowflakeOptions CurrentValue => new();
        public SnowflakeOptions Get(string? name) => name == "InsightsStagingDb" ? new() { Db = "STG", Schema = "S" } : CurrentValue;
        public IDisposable? OnChange(Action<SnowflakeOptions, string?> listener) => null;
    }

    [Fact]
    public void StagingQueriesReadTheStagingSchemaWithArgumentsInOrder()
    {
        var tenant = new TenantId(Guid.NewGuid());
        // The staging generator reads the staging options, so the tracker table is qualified as
        // STG.S. The tenant key is compared lower-cased against the lower-cased tenant argument
        // bound as :1.
        var query = new SnowflakeDataPipelineStagingDbQueryGenerator(new DataPipelineQueryCompiler(new SnowflakeTransformerService()), new Monitor())
            .GenerateQuery(AutomationDataQueries.TransactionsWithNameFromTenant(tenant, new DateTime(2026, 1, 1), null));
        Assert.Contains("FROM \"STG\".\"S\".\"AUTOMATIONTRACKER\"\nWHERE LOWER(\"AUTOMATIONTRACKER\".\"TENANTKEY\") = :1", query.QueryText);
        Assert.Equal([tenant.ToString().ToLower()], query.QueryArgs);
    }

    [Theory]
    [InlineData(false, "\"PMC\".\"DT_STG\".\"ROBOTLOGS_MESSAGE_COUNT\"", "ILIKE :1 ESCAPE :2", "LIMIT :5 OFFSET :6", "1")]
    [InlineData(true, "\"ROBOTLOGS_MESSAGE_COUNT\"", "LIKE @0 COLLATE SQL_Latin1_General_CP1_CI_AS ESCAPE @1",
        "ORDER BY (SELECT NULL) OFFSET @4 ROWS FETCH NEXT @5 ROWS ONLY", "0")]
    public void AvailableProcessesJoinTheMessageCountsAndEscapeTheSearchTerm(bool sqlServer, string counts, string search, string paging, string term)
    {
        var tenant = new TenantId(Guid.NewGuid());
        // Only the Snowflake variant qualifies the message count table with the main database PMC
        // and the DT_STG schema; the SQL Server variant leaves it unqualified.
        var query = sqlServer
            ? new SqlServerAutomationAppsQueries(new Options()).GetQueryAutomationAppAvailableProcessesForFolder(tenant, 7, "50%", 20, 10)
            : new SnowflakeAutomationAppsQueries(new Options()).GetQueryAutomationAppAvailableProcessesForFolder(tenant, 7, "50%", 20, 10);
        var command = new DataQueryCompiler(sqlServer ? new SqlServerTransformerService() : new SnowflakeTransformerService())
            .Compile(query, CancellationToken.None);

        Assert.Contains($"LEFT OUTER JOIN {counts} ON", command.CommandText);
        Assert.EndsWith($"WHERE \"all_processes_and_jobs\".\"DISPLAYNAME\" {search}\n"
            + $"GROUP BY \"all_processes_and_jobs\".\"PROCESSNAME\"\n{paging}", command.CommandText);
        // The term 50% gets ^ before its literal percent sign and is wrapped in % wildcards,
        // giving %50^%%. Snowflake matches with case-insensitive ILIKE, while SQL Server uses LIKE
        // with a case-insensitive collation.
        Assert.Equal("%50^%%", ((Dapper.SqlMapper.IParameterLookup)command.Parameters!)[term]);
    }
}
