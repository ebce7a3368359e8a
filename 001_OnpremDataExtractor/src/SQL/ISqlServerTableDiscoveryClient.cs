using OnpremDataExtractor.Dto;

namespace OnpremDataExtractor.SQL;

/// <summary>
/// Reads a SQL Server database's tables and columns.
/// </summary>
public interface ISqlServerTableDiscoveryClient
{
    Task<List<SqlServerTableDiscoveryClient.SqlServerTable>> GetTableList(SqlServerConnectionConfig connectionConfig);

    Task<Dictionary<string, string>> CheckInvalidColumns(SqlTable table, SqlServerConnectionConfig connectionConfig);
}
