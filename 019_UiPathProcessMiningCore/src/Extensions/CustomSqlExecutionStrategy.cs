/*
 * Extends EF Core's SQL Server retry strategy to also treat error numbers 0 and 18456, plus
 * connection-timeout failures, as transient.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace UiPath.ProcessMining.Core.Extensions;

public class CustomSqlExecutionStrategy : SqlServerRetryingExecutionStrategy
{
    private static readonly List<int> ErrorCodesToAdd = [0, 18456];

    public CustomSqlExecutionStrategy(ExecutionStrategyDependencies dependencies)
        : base(dependencies, ErrorCodesToAdd)
    {
    }

    protected override bool ShouldRetryOn(Exception exception)
    {
        // The match needs number -2, HRESULT -2146232060 and the connection-timeout text together;
        // any other exception falls back to the base class's error-number list.
        if (exception is SqlException sqlEx && (sqlEx.Number == -2 && sqlEx.ErrorCode == -2146232060
                                                && exception.Message.Contains("Connection Timeout Expired")))
            return true;
        
        return base.ShouldRetryOn(exception);
    }
}
