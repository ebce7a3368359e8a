using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

/// <summary>
/// Provides a set of static methods as extensions for the extraction tables targeted for CData Sync.
/// </summary>
internal static class CDataExtractionTableQueryExtensions
{
    /// <summary>
    /// Converts the extraction table to the replication query used by CData Sync.
    /// </summary>
    /// <param name="table">The extraction table.</param>
    /// <param name="sourceSettings">The source settings from the request.</param>
    /// <returns>The replication query.</returns>
    public static string ToReplicateQuery(
        this ExtractionTable table,
        IReadOnlyDictionary<string, bool> sourceSettings
    ) =>
        $"REPLICATE [{ToTableNameClause(table)}]{ToWithClause(table)} {ToSelectClause(table, sourceSettings)} FROM [{table.SourceName}]{ToWhereClause(table)}";

    /// <summary>
    /// Converts the extraction table name to the table name used by CData Sync as a replication table name.
    /// </summary>
    /// <param name="table">The extraction table.</param>
    /// <returns>The replication table name.</returns>
    public static string ToTableNameClause(this ExtractionTable table)
    {
        // If this line changes, you should review the PostProcessorExtraction V1 extension and respective SQl objects usages.
        if (table.SourceName == "sys_sqlinfo")
        {
            // This table is written to a single fixed name with no date partition folders, unlike
            // every other table.
            return table.DestinationName ?? table.SourceName;
        }

        // Each run is written under year/month/day folders filled from environment placeholders at
        // run time, for example Orders/year=.../month=.../day=....
        return $"{table.DestinationName ?? table.SourceName}"
               + "/year={env:yeartimestamp}"
               + "/month={env:monthtimestamp}"
               + "/day={env:daytimestamp}";
    }

    /// <summary>
    /// Builds the optional WITH part; with both options set it yields " WITH ReplicateStartDate =
    /// ..., ReplicateEndDate = ..., DropTable = 'false'".
    /// </summary>
    private static string ToWithClause(this ExtractionTable table)
    {
        var hasGlobalDateFilter = table.GlobalDateFilter;
        var hasIncremental = table.IncrementalConfig != null;

        if (!hasIncremental && !hasGlobalDateFilter)
        {
            return string.Empty;
        }

        if (!hasIncremental && hasGlobalDateFilter)
        {
            return $" WITH {GlobalDateFilterClause()}";
        }

        if (hasIncremental && !hasGlobalDateFilter)
        {
            return $" WITH {IncrementalClause()}";
        }

        return $" WITH {string.Join(", ", [GlobalDateFilterClause(), IncrementalClause()])}";
    }

    private static string GlobalDateFilterClause()
    {
        return "ReplicateStartDate = '{env:start_extraction_date}', ReplicateEndDate = '{env:end_extraction_date}'";
    }

    private static string IncrementalClause()
    {
        // Incremental tables keep existing data between runs instead of dropping the target table.
        return "DropTable = 'false'";
    }

    private static string ToSelectClause(
        this ExtractionTable table,
        IReadOnlyDictionary<string, bool> sourceSettings
    )
    {
        // A table with no field list replicates every column, so no fields means all fields rather
        // than none.
        if (table.Fields == null || table.Fields.Count == 0)
        {
            return "SELECT *";
        }

        // Fields excluded by the request settings are left out; if settings exclude all of them
        // the query cannot be built, which is why the empty case throws.
        var fields = table.Fields.Where(f => f.IsIncluded(sourceSettings))
                          .Select(f => ToField(f));

        if (!fields.Any())
        {
            throw new ExtractionInvalidSettingsException("No fields are selected for the CData Sync extraction query.");
        }

        return $"SELECT {string.Join(',', fields)}";
    }

    private static string ToField(this ExtractionField field)
    {
        // The default date format needs no FORMAT call, since the destination already writes dates
        // as yyyy-MM-dd HH:mm:ss.
        if (string.IsNullOrEmpty(field.Format) || field.Format.Equals("yyyy-MM-dd HH:mm:ss", StringComparison.OrdinalIgnoreCase))
        {
            return !string.IsNullOrEmpty(field.DestinationName) ? $"[{field.Name}] as [{field.DestinationName}]" : $"[{field.Name}]";
        }

        return $"FORMAT([{field.Name}], '{field.Format}') as [{(string.IsNullOrEmpty(field.DestinationName) ? field.Name : field.DestinationName)}]";
    }

    /// <summary>
    /// Combines the field's own filter with the global date range; for field Created with filter
    /// "Created &gt; 0" and the date filter set, it gives "([Created] &gt; 0) AND ([Created] &gt;=
    /// '...' AND [Created] &lt;= '...')".
    /// </summary>
    private static string ToFilter(this ExtractionField field)
    {
        var filter = string.Empty;

        // Every occurrence of the field name in the filter text is bracketed, including
        // occurrences inside longer words or literals.
        if (!string.IsNullOrEmpty(field.Filter))
            filter = "(" + field.Filter.Replace(field.Name, $"[{field.Name}]") + ")";

        if (field.GlobalDateFilter)
        {
            filter = string.IsNullOrEmpty(filter)
                ? $"([{field.Name}] >= '{{env:start_extraction_date}}' AND [{field.Name}] <= '{{env:end_extraction_date}}')"
                : $"{filter} AND ([{field.Name}] >= '{{env:start_extraction_date}}' AND [{field.Name}] <= '{{env:end_extraction_date}}')";
        }

        return filter;
    }

    private static string ToWhereClause(this ExtractionTable table)
    {
        // No WHERE clause is emitted when no field has a filter or a global date filter.
        if (table.Fields == null
            || table.Fields.Count == 0
            || (table.Fields.All(f => string.IsNullOrEmpty(f.Filter))
                && table.Fields.All(f => f.GlobalDateFilter == false)))
        {
            return string.Empty;
        }

        // Fields without any filter produce empty strings, which are dropped so the joined clause
        // has no dangling AND.
        return $" WHERE {string.Join(" AND ", table.Fields.Select(f => ToFilter(f)).Where(f => !string.IsNullOrWhiteSpace(f)))}";
    }
}
