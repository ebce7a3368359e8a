using System.Text;
using System.Text.RegularExpressions;
using OnpremDataExtractor.Dto;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace OnpremDataExtractor.SQL;

/// <summary>
/// Builds the SQL Server connection and extraction settings, with one table per extraction config.
/// </summary>
public static class SqlServerExtractionHelper
{
    public static SqlServerConnectionConfig GetSqlServerConnectionConfig(Connection connection)
    {
        return new SqlServerConnectionConfig
        {
            Name = connection.Name,
            ConnectionString = connection.ConnectionString
        };
    }

    /// <summary>
    /// The WHERE and JOIN texts are built here from the table's filters and joins;
    /// extractionTimestamp is not read.
    /// </summary>
    public static SqlServerExtractionConfig GetSqlServerExtraction(
            ExtractionTable table,
            DateTime extractionTimestamp,
            DateTime startTime,
            DateTime endTime,
            Uri azureBlobUri,
            bool isIncremental)
    {
        // Without the incremental flag there is no incremental config, so IncrementalLoad is false
        // and the load type is None.
        var incremental = isIncremental ? table.IncrementalConfig : null;
        var config = new SqlServerExtractionConfig
        {
            // The name keys the table's extraction history, so it stays the same from run to run.
            ExtractionName = "SQL-" + table.SourceName,
            Tables = new List<SqlTable>(),
            AzureBlobUri = azureBlobUri,
            IncrementalLoad = incremental is { IncrementalSupport: not IncrementalSupportType.NotSupported }
        };
        // When no field matches the incremental column, DataType is null and the watermark falls
        // back to a string.
        var watermarkField = table.Fields?.FirstOrDefault(f => f.Name == incremental?.IncrementalColumn);
        // This is a case-insensitive substring test, so "bigint" and "decimal(18,2)" count as
        // numerical while "nvarchar" or "datetime" do not.
        var numerical = Regex.IsMatch(watermarkField?.DataType ?? "", "int|dec|num|float|real|double|money", RegexOptions.IgnoreCase);
        var extractionConfig = new SqlTable
        {
            Name = table.SourceName,
            DestinationName = table.DestinationName,
            JoinedTables = table.Joins?.Select(t => t.RightTableName).ToList(),
            Fields = table.Fields != null ? table.Fields.Select(f => f.Name).ToList() : new List<string>(),
            Where = GetWhereClause(table, startTime, endTime),
            Join = GetJoinClause(table),
            // An incremental column makes a watermark load; without one the primary key joins the change table.
            IncrementalLoadType = !config.IncrementalLoad ? IncrementalLoadType.None
                : string.IsNullOrEmpty(incremental.IncrementalColumn) ? IncrementalLoadType.ChangeTracking : IncrementalLoadType.Watermark,
            Watermark = incremental?.IncrementalColumn,
            PrimaryKey = incremental?.PrimaryKeys?.FirstOrDefault(),
            // The first load takes every row: from the lowest number, or above the empty string.
            WatermarkType = numerical ? WatermarkType.Numerical : WatermarkType.String,
            WatermarkMinValue = numerical ? long.MinValue.ToString() : ""
        };
        config.Tables.Add(extractionConfig);

        return config;
    }

    public static string GetWhereClause(ExtractionTable table, DateTime startTime, DateTime endTime)
    {
        // A table with no filter text and no global date field gets no WHERE at all.
        if (table.Fields == null || table.Fields.Count == 0 ||
            (table.Fields.All(f => string.IsNullOrWhiteSpace(f.Filter)) &&
            table.Fields.All(f => f.GlobalDateFilter == false)))
            return string.Empty;

        // Activity table includes the whole filter without a 'WHERE' at the beginning
        var filters = table.Fields.Select(f => f.Filter?.Replace('~', '.')).Where(f => !string.IsNullOrWhiteSpace(f))
            .ToList();

        // Change SAP filter operators to SQL ones
        for (var i = 0; i < filters.Count; i++)
        {
            // Using \b as word boundaries to avoid replacing parts of column names, e.g "source_table.EQ_something"
            filters[i] = Regex.Replace(filters[i], @"\bEQ\b", "=");
            filters[i] = Regex.Replace(filters[i], @"\bNE\b", "!=");
            // There are more, like gt, lt, ge, le, but they should be the exact same as SQL
        }

        // This cannot be done the first time for the table (postgres), because we need to have the joins already specified in the where clause
        foreach (var field in table.Fields)
            if (field.GlobalDateFilter)
            {
                var dateTableStr = table.SourceName;
                // If is a transactional table with no date field, use the first uel in the order_uel array
                if (Globals.SapTablesWithNoDateField.Contains(table.SourceName))
                {
                    // A table without a date field can only be filtered through a joined table, so
                    // with no joins the date filter is skipped.
                    if (table.Joins is not { Count: > 0 }) continue;

                    // We should use the first uel in the order_uel array for the filter if CPQ_OPPORTUNITY is the activity table
                    dateTableStr = table.Joins
                        .Select(j => j.RightTableName)
                        .Where(j => !Globals.SapTablesWithNoDateField.Contains(j))
                        .FirstOrDefault();

                    if (dateTableStr == null) continue; // This shouldn't happen
                }

                // Both bounds are written as quoted eight-digit text, year first, so the column is
                // compared as text in that format.
                var dateFilter =
                    $"{dateTableStr}.{field.Name} between '{startTime.ToString("yyyyMMdd")}' and '{endTime.ToString("yyyyMMdd")}'";
                filters.Add(dateFilter);
            }

        // Check if all elements are null or whitespace
        if (!filters.Any(f => !string.IsNullOrWhiteSpace(f))) return string.Empty;

        // The SAP filters will have the language filters, it will fail because language needs to be in ('E', 'ZH') in SAP, and '<filter>'E'' in the database
        return ("where " + string.Join(" AND ", filters.Select(f => "(" + f + ")")))
            .Replace("@language", "'E'")
            .Replace("@exchange_rate_type", "'M'");
    }

    public static string GetJoinClause(ExtractionTable table)
    {
        if (table.Joins != null)
        {
            var joinStatements = new StringBuilder();
            foreach (var join in table.Joins)
            {
                // A mapping without a right field joins on a column of the same name on both
                // sides.
                var joinCondition = string.Join(" AND ",
                    join.FieldMappings.Select(f =>
                        $"{join.LeftTableName}.{f.LeftTableField} = {join.RightTableName}.{f.RightTableField ?? f.LeftTableField}"));

                // A null operator leaves a bare JOIN, which SQL reads as an inner join.
                joinStatements.AppendLine($"{join.JoinOperator ?? ""} JOIN {join.RightTableName} ON {joinCondition}\n");
            }

            return joinStatements.ToString();
        }

        return string.Empty;
    }
}
