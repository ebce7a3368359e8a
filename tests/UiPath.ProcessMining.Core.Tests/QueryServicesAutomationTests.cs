/*
 * Compiles the automation tracker query for one transaction name with the Snowflake transformer
 * and checks pieces of its SQL text, without running it.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.Automation;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// Automation query builders compiled to warehouse SQL.
/// </summary>
public class QueryServicesAutomationTests
{
    [Fact]
    public void TrackerEventsFallBackToOperationIdAndBindTheTenant()
    {
        var tenant = new TenantId(Guid.NewGuid());
        var command = new DataQueryCompiler(new SnowflakeTransformerService())
            .Compile(AutomationDataQueries.AutomationTrackerProcessed(tenant, ["Invoice"], null, null), CancellationToken.None);

        // The transaction id falls back to OPERATIONID when TRANSACTIONID is null, both in the
        // selected column and in the join condition.
        const string transactionId = "COALESCE(\"AUTOMATIONTRACKER\".\"TRANSACTIONID\", \"AUTOMATIONTRACKER\".\"OPERATIONID\")";
        Assert.Contains($"SELECT\n{transactionId} AS \"Transaction_ID\",", command.CommandText);
        Assert.Contains($"ON {transactionId} = \"Transactions_with_name_from_tenant\".\"Transaction_ID\"", command.CommandText);
        // The tenant is compared with the lower-cased TENANTKEY and bound as the second parameter;
        // the transaction name list gets :1.
        Assert.Contains("WHERE LOWER(\"AUTOMATIONTRACKER\".\"TENANTKEY\") = :2", command.CommandText);
        Assert.EndsWith("WHERE \"Transactions_with_name_from_tenant\".\"Transaction\" IN (:1)", command.CommandText);
    }
}
