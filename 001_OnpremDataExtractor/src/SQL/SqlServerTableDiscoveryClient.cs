/*
 * Reads SQL Server catalog metadata from INFORMATION_SCHEMA.COLUMNS for the database named in a
 * connection string. GetTableList groups every column row by schema and table for table discovery.
 * CheckInvalidColumns turns a table's requested field list into select expressions, which the
 * extraction service places in its query and whose keys it uses as CSV headers. Each method opens
 * and disposes its own connection.
 */
using Azure.Core;
using CsvHelper.Configuration;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OnpremDataExtractor.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace OnpremDataExtractor.SQL;

public class SqlServerTableDiscoveryClient : ISqlServerTableDiscoveryClient
{
    /// <summary>
    /// Schema and table name are kept separately; Columns are in the order their rows were read.
    /// </summary>
    public class SqlServerTable
    {
        public String Schema { get; set; }
        public String TableName { get; set; }
        public List<String> Columns { get; set; }
    }

    private String _connectionString;
    private SqlServerConnectionConfig _connectionConfig;
    private readonly Microsoft.Extensions.Logging.ILogger<SqlServerTableDiscoveryClient> _logger;

    public SqlServerTableDiscoveryClient(Microsoft.Extensions.Logging.ILogger<SqlServerTableDiscoveryClient> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Rows arrive one per column, and the schema.table key gathers the columns of one table into a
    /// single entry, so a name present under two schemas stays two entries. Example: dbo.Orders
    /// with Id and Total yields one SqlServerTable with Columns Id, Total.
    /// </summary>
    public async Task<List<SqlServerTable>> GetTableList(SqlServerConnectionConfig connectionConfig)
    {
        Dictionary<String, SqlServerTable> dict = new Dictionary<String, SqlServerTable>();
        using (var conn = new SqlConnection(connectionConfig.ConnectionString))
        {
            _logger.LogInformation("Connecting to SQL database...");
            conn.Open();
            var builder = new SqlConnectionStringBuilder(connectionConfig.ConnectionString);
            string dbname = builder.InitialCatalog;
            SqlCommand selectAllCommand = new SqlCommand(GetTableDiscoveryQuery(), conn);
            // A connection string without an initial catalog sends an empty name, which matches no
            // catalog and gives an empty list.
            selectAllCommand.Parameters.AddWithValue("@database", dbname ?? "");
            SqlDataReader selectAllReader = await selectAllCommand.ExecuteReaderAsync();
            _logger.LogInformation("Reading list of tables and columns from database " + builder.InitialCatalog);
            while (selectAllReader.Read())
            {
                var tableName = selectAllReader[0].ToString() + "." + selectAllReader[1].ToString();
                if (dict.ContainsKey(tableName))
                {
                    dict[tableName].Columns.Add(selectAllReader[2].ToString());
                }
                else
                {
                    dict.Add(tableName, 
                        new SqlServerTable() 
                        { 
                            Schema = selectAllReader[0].ToString(),
                            TableName = selectAllReader[1].ToString(),
                            Columns = new List<string>() { selectAllReader[2].ToString() }
                        });
                }
            }
        }
        _logger.LogInformation($"Found {dict.Count} tables from database.");
        return dict.Values.ToList();
    }

    /// <summary>
    /// Matches requested field names to columns of the main table and its joined tables without
    /// regard to case, and keys the result by uppercase column name.
    /// </summary>
    public async Task<Dictionary<String, String>> CheckInvalidColumns(SqlTable table, SqlServerConnectionConfig connectionConfig)
    {
        using (SqlConnection conn = new SqlConnection(connectionConfig.ConnectionString))
        {
            var builder = new SqlConnectionStringBuilder(connectionConfig.ConnectionString);
            await conn.OpenAsync();
            string dbname = builder.InitialCatalog;
            List<String> joined = table.JoinedTables != null ? table.JoinedTables.ToList() : new List<String>();
            // With no joined tables, the IN list holds only an empty string, which no table name
            // equals, so only the main table is checked; otherwise each joined table gets its own
            // parameter @joined0, @joined1 and so on.
            string joinedTables = "''";
            if (joined.Count > 0)
            {
                joinedTables =
                    string.Join(", ", joined.Select((t, i) => "@joined" + i));
            }
            String checkQuery = $"SELECT COLUMN_NAME, DATA_TYPE, TABLE_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_CATALOG=@catalog AND (TABLE_NAME = @tableName OR TABLE_NAME IN ({joinedTables}));";
            _logger.LogInformation("Validate columns in tables with query: " + checkQuery);
            SqlCommand checkCommand = new SqlCommand(checkQuery, conn);
            checkCommand.Parameters.AddWithValue("@catalog", dbname ?? "");
            checkCommand.Parameters.AddWithValue("@tableName", table.Name ?? "");
            for (int i = 0; i < joined.Count; i++)
            {
                checkCommand.Parameters.AddWithValue("@joined" + i, joined[i] ?? "");
            }
            SqlDataReader reader = await checkCommand.ExecuteReaderAsync();
            Dictionary<String, String> columns = new();
            HashSet<String> tableFields = table.Fields.Select(f => f.ToUpper()).ToHashSet();
            while (reader.Read())
            {
                var column = reader.GetString(0).ToUpper();
                var tableName = reader.GetString(2).ToUpper();
                if (tableFields.Contains(column))
                {
                    String s = "";
                    // A column first seen in a joined table is replaced when the main table also
                    // has it, while a later joined table never overwrites an earlier entry.
                    // Example: field id in both Orders (main) and Customers (joined) ends as
                    // [ORDERS].[ID] whatever the row order.
                    if (!columns.ContainsKey(column) || tableName.Equals(table.Name.ToUpper()))
                    {
                        // Types containing datetime, such as datetime2 or smalldatetime, and plain
                        // date become yyyymmdd text through style 112, aliased back to the column
                        // name so the header stays the same; all other types become bracketed,
                        // table-qualified references.
                        if (reader.GetString(1).Contains("datetime") || reader.GetString(1).Equals("date"))
                        {
                            s = $"CONVERT(VARCHAR, \"{tableName}\".\"{column}\", 112) AS \"{column}\"";
                        }
                        else
                        {
                            s = $"[{tableName}].[{column}]";
                        }
                        columns[column] = s;
                    }
                }
            }
            // Requested fields found in no checked table are absent from the result.
            return columns;
        }
    }

    private String GetTableDiscoveryQuery()
    {
        return "SELECT TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS " +
                "WHERE TABLE_CATALOG=@database ORDER BY TABLE_NAME;";
    }

}
