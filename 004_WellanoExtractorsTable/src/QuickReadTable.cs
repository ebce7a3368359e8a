/*
 * Offers one-shot reads of SAP tables and a check for which table-reading function modules exist
 * on a system. Read builds a TableExtractionDefinition for the connection's configured function,
 * runs its extractor and returns the last package delivered, or an empty result.
 * GetExistingFunctions uses Read on the function directory table ENLFDIR to find which of the
 * given names exist and are active. GetExistingFunctionsForTable applies that lookup to one of two
 * fixed candidate lists.
 */
using ERPConnect;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Wellano.Extractors.Common;
using Wellano.Logging;

namespace Wellano.Extractors.Table;

public static class QuickReadTable
{
    private static readonly string[] SupportedFunctionsCurrent =
    {
        "/VALBETIA/READ_TABLE",
        "Z_VALBETIA_READ_TABLE",
        "/SAPDS/RFC_STREAM_READ_TABLE",
        "/BODS/RFC_STREAM_READ_TABLE",
        "/SAPDS/RFC_READ_TABLE2",
        "/BODS/RFC_READ_TABLE2",
        "/SAPDS/RFC_READ_TABLE",
        "/BODS/RFC_READ_TABLE",
        "Z_AW_RFC_READ_TABLE",
        "RFC_READ_TABLE",
    };

    /// <summary>
    /// The legacy list is the current list with two more module names inserted after the first two;
    /// the shared names keep the same relative order.
    /// </summary>
    private static readonly string[] SupportedFunctionsLegacy =
    {
        "/VALBETIA/READ_TABLE",
        "Z_VALBETIA_READ_TABLE",
        "Z_XTRACT_IS_TABLE_ZHAW",
        "Z_XTRACT_IS_TABLE",
        "/SAPDS/RFC_STREAM_READ_TABLE",
        "/BODS/RFC_STREAM_READ_TABLE",
        "/SAPDS/RFC_READ_TABLE2",
        "/BODS/RFC_READ_TABLE2",
        "/SAPDS/RFC_READ_TABLE",
        "/BODS/RFC_READ_TABLE",
        "Z_AW_RFC_READ_TABLE",
        "RFC_READ_TABLE",
    };

    public static readonly string[] ExistingFunctionsForTableFallback = { "RFC_READ_TABLE" };

    public static IList<string> GetExistingFunctions(IR3Connection connection, ILog logger, IList<string> functionNames)
    {
        if (functionNames == null)
        {
            return null;
        }

        bool hasWhere = false;
        StringBuilder whereClause = new StringBuilder("( ", 256);
        int functionCount = functionNames.Count;
        for (int index = 0; functionCount > index; index = checked(index + 1))
        {
            if (hasWhere)
            {
                whereClause.Append(" OR ");
            }
            // Names are quoted with embedded single quotes doubled, giving for example ( FUNCNAME
            // = 'A' OR FUNCNAME = 'B' ) AND ACTIVE = 'X'.
            whereClause.Append($"FUNCNAME = '{functionNames[index]?.Replace("'", "''")}'");
            hasWhere = true;
        }
        whereClause.Append(" ) ");
        whereClause.Append("AND ACTIVE = 'X'");
        // The row limit equals the number of names asked for.
        IResultTableNamedColumns resultTable = Read(connection, logger, "ENLFDIR", new[] { "FUNCNAME" }, whereClause.ToString(), functionNames.Count);
        int rowsCount = resultTable.RowsCount;
        HashSet<string> functionSet = new HashSet<string>();
        for (int index = 0; rowsCount > index; index = checked(index + 1))
        {
            resultTable.SelectedRowIndex = index;
            string existingFunction = (string)resultTable.GetValue("FUNCNAME");
            functionSet.Add(existingFunction);
        }

        int loopCount = 0;
        string[] result = new string[rowsCount];
        // The output follows the order of functionNames rather than the order ENLFDIR returned,
        // and has one slot per returned row.
        for (int index = 0; functionCount > index; index = checked(index + 1))
        {
            string functionName = functionNames[index];
            if (functionSet.Contains(functionName))
            {
                result[loopCount++] = functionName;
            }
        }

        return result;
    }

    public static IEnumerable<string> GetExistingFunctionsForTable(IR3Connection connection, bool legacyEnabled)
    {
        // This lookup passes no logger.
        return GetExistingFunctions(connection, null, legacyEnabled ? SupportedFunctionsLegacy : SupportedFunctionsCurrent);
    }

    public static IResultTableNamedColumns Read(IR3Connection connection, ILog logger, string tableName,
        string[] fieldNames, string whereClause, int rowLimit)
    {
        if (connection == null)
        {
            throw new ArgumentNullException("connection");
        }

        if (string.IsNullOrEmpty(tableName))
        {
            throw new Wellano.Common.ArgumentNullOrEmptyException("tableName");
        }

        Table table = Table.New(tableName, fieldNames);
        // RowsPerPackage and RowLimit share one value, so a nonzero limit is requested as a single
        // package.
        TableExtractionDefinition def = new TableExtractionDefinition(table, true)
        {
            FunctionName = connection.ReadTableFunctionName,
            RowsPerPackage = rowLimit,
            RowLimit = rowLimit,
            WhereClause = whereClause,
        };
        IExtractor extractor = def.NewExtractor(connection);
        IResultTableNamedColumns resultTable = null;
        // Each delivered package replaces the previous one, so only the last package the extractor
        // delivers is returned.
        extractor.Run(delegate (IResultTable result)
        {
            resultTable = (IResultTableNamedColumns)result;
        }, logger, CancellationToken.None);

        // If no package arrives, an empty result is returned with one column per field in the
        // table definition, or zero columns if it has none.
        return resultTable ?? new EmptyResult(def.Tables.First()?.Fields?.Count ?? 0);
    }

    public static IResultTableNamedColumns Read(IR3Connection connection, ILog logger, string tableName,
        string whereClause)
    {
        // Passes no field names and a row limit of 0.
        return Read(connection, logger, tableName, null, whereClause, 0);
    }

    public static IResultTableNamedColumns Read(IR3Connection connection, ILog logger, string tableName)
    {
        return Read(connection, logger, tableName, string.Empty);
    }
}
