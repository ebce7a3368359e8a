/*
 * Runs a table extraction by calling a read-table function module repeatedly, one package per
 * call. Run first sets the table name, the field selection and the WHERE clause through the
 * RfcReadTableBaseFunction. It then loops, setting ROWSKIPS and ROWCOUNT and executing the call.
 * On the first package it can refresh field metadata. Each package's rows are wrapped in a copy of
 * one RfcReadTableResult and passed to the callback. The loop stops on an empty package, a short
 * package, when no package size is set, or when the total row limit is reached.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using System.Threading;
using Wellano.Extractors.Conversion;
using ERPConnect;
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Logging;

namespace Wellano.Extractors.Table
{
    internal sealed class RfcReadTableExtractor : RfcExtractorBase<TableExtractionDefinition>
    {
        /// <summary>
        /// The wrapped RFCFunction is reused for every package call, so its parameters and tables
        /// carry state from one iteration to the next.
        /// </summary>
        private readonly RfcReadTableBaseFunction tableFunction;
        /// <summary>
        /// Created only when the definition adjusts currency decimals; each result is then wrapped
        /// with it.
        /// </summary>
        private CurrencyConverter currencyConverter;

        protected override string LogSource => "RfcReadTableExtractor";

        internal RfcReadTableExtractor(IR3Connection connection, TableExtractionDefinition definition, RfcReadTableBaseFunction tableFunction) : base(connection, definition)
        {
            this.tableFunction = tableFunction ?? throw new ArgumentNullException("tableFunction");
        }

        /// <summary>
        /// Merges the FIELDS rows returned by the call into the definition's table. With no field
        /// list yet, a new list is built in returned order. Otherwise a returned field matching an
        /// existing name updates that entry, and unmatched fields are appended.
        /// </summary>
        private void GetFields(RFCFunction readTableFunction)
        {
            RFCStructureCollection columns = readTableFunction.Tables["FIELDS"].Rows;
            int count = columns.Count;
            Table table = Definition.GetSingleTable();
            NamedList<TableField> fields = table.Fields;
            if (null == fields)
            {
                fields = new NamedList<TableField>(count);
                for (int i = 0; count > i; ++i)
                {
                    TableField field = new TableField(table);
                    field.UpdateFromRfcDbFld(columns[i]);
                    fields.Add(field);
                }
                table.Fields = fields;
            }
            else
                for (int i = 0; count > i; ++i)
                {
                    // This temporary field is built mainly to learn the column's name for the
                    // lookup; it is kept only when no field of that name exists.
                    TableField column = new TableField(table);
                    column.UpdateFromRfcDbFld(columns[i]);
                    if (fields.TryGetIndex(column.Name, out int index))
                        fields[index].UpdateFromRfcDbFld(columns[i]);
                    else
                        fields.Add(column);
                }
        }

        /// <summary>
        /// The reference lookup yields the index of the reference field within the selected fields
        /// when it belongs to the same table, and null otherwise.
        /// </summary>
        private void InitializeCurrencyConversion()
        {
            Log(LogLevel.Debug, "Initializing currency conversion");
            Table table = Definition.GetSingleTable();
            NamedList<TableField> fields = new NamedList<TableField>(table.GetSelectedFields());
            currencyConverter = CurrencyConverter.Create(Connection, fields,
                (field => field.ShouldConvertCurrency),
                (field => field.ReferenceTableName == table.Name && fields.TryGetIndex(field.ReferenceFieldName, out int index) ? index : default(int?)),
                RunLogger?.WithoutSource);
        }

        protected override void Run(Action<IResultTable> processResult, CancellationToken cancellationToken)
        {
            RFCFunction readTableFunction = tableFunction.RfcFunction;
            Log(LogLevel.Debug, "Starting extraction - using function module " + readTableFunction.Name);

            IR3Connection connection = Connection;
            SAPEncodingInfo encodingInfo = connection.SAPEncodingInfo;
            // Marks the case in which the field and WHERE tables are filled again before each
            // package after the first.
            bool isBigEndianSapbieDriver = ClientProtocol.RFC == connection.Protocol && encodingInfo.IsBigEndian;

            TableExtractionDefinition definition = Definition;

            if (definition.RunInBackgroundJob)
                Log(LogLevel.Warning, "Selected function module does not support running the extraction in background jobs");

            if (Definition.AdjustsCurrencyDecimals)
                InitializeCurrencyConversion();

            string tableName = definition.GetSingleTable().Name;
            Log(LogLevel.Debug, "Extracting table " + tableName);

            int limit = definition.RowLimit;
            int skip = definition.RowOffset;
            int rowsPerPackage = definition.RowsPerPackage;

            string orderBy = definition.OrderByClause;

            RFCParameterCollection parameters = readTableFunction.Exports;
            RFCTableCollection tables = readTableFunction.Tables;

            parameters["QUERY_TABLE"].ParamValue = tableName;
            if (!string.IsNullOrEmpty(orderBy) && parameters.Contains("ORDERBY"))
                parameters["ORDERBY"].ParamValue = orderBy;

            RFCParameter rowCount = parameters["ROWCOUNT"];
            RFCParameter rowSkips = parameters["ROWSKIPS"];

            // Without a package size, the whole limit is requested in one call.
            rowCount.ParamValue = rowsPerPackage != 0 ? rowsPerPackage : limit;

            Table table = Definition.GetSingleTable();
            // GET_SORTED is added to the signature only for this module name (see
            // RfcReadTableFunction), so the name check also guards the parameter lookup.
            if (Definition.FunctionName == "RFC_READ_TABLE" && Definition.RowsPerPackage != 0 && !table.IsView)
                parameters["GET_SORTED"].ParamValue = "X";

            // Must be set before SelectFields, which reads it to decide whether an empty selection
            // throws.
            tableFunction.UpdatesMetadata = definition.UpdatesMetadata;
            TableField[] selected = table.GetSelectedFields().ToArray();

            tableFunction.SelectFields(selected);


            // An explicit WhereClause takes precedence over the WhereBlocks.
            string where = string.Empty;
            if (!string.IsNullOrEmpty(definition.WhereClause))
                where = definition.WhereClause;
            else
                where = definition.WhereBlocks.ToWhereClause();

            Log(LogLevel.Trace, string.IsNullOrEmpty(where) ? $"WHERE clause is empty" : $"WHERE {where}");

            tableFunction.SetWhereClause(where);

            // This check runs after SelectFields and SetWhereClause, so those tables are already
            // filled when it throws.
            if (selected.Any(f => f.ConversionRoutineEnabled))
                throw new InvalidOperationException("This function module doesn't support conversion routines. Please use /VALBETIA/READ_TABLE.");

            int rowsTotal = 0;
            int packages = 0;
            RfcReadTableResult result = null;

            if (0 != limit)
                Log(LogLevel.Warning, $"Extraction is limited to {limit:N0} rows in total");

            if (0 == rowsPerPackage)
                Log(LogLevel.Trace, "Rows per package not set");

            while (true)
            {
                // Caps the final package. With a limit of 1000 and packages of 300, missing is 100
                // after 900 rows, so ROWCOUNT becomes 100. That package is shorter than 300, which
                // then ends the loop.
                if (0 != limit && 0 != rowsPerPackage)
                {
                    int missing = limit - rowsTotal;

                    if (0 >= missing)
                    {
                        Log(LogLevel.Warning, $"Reached total limit of {limit:N0} rows (stopping to fetch packages)");
                        break;
                    }

                    if (rowsPerPackage > missing)
                    {
                        rowCount.ParamValue = missing;
                        Log(LogLevel.Warning, $"Reducing package limit to {rowCount.ParamValue:N0} rows (enforcing total limit of {limit:N0} rows)");
                    }
                }

                // Skip is the rows already received plus the configured offset; an offset of 50
                // after 600 rows gives 650.
                rowSkips.ParamValue = rowsTotal + skip;

                // In the big-endian RFC-protocol case, FIELDS and OPTIONS are rebuilt before every
                // call after the first.
                if (isBigEndianSapbieDriver && 0 < packages)
                {
                    tableFunction.SelectFields(selected);
                    tableFunction.SetWhereClause(where);
                }

                cancellationToken.ThrowIfCancellationRequested();

                Log(LogLevel.Trace, $"Fetching package #{packages + 1:N0} (limit {rowCount.ParamValue:N0}, skip {rowSkips.ParamValue:N0})");

                try
                {
                    connection.Execute(readTableFunction);
                }
                catch (ABAPProgramException ex)
                {
                    // Known ABAP exceptions become clearer errors, and any other one is rethrown
                    // unchanged.
                    switch (ex.ABAPException)
                    {
                        case "NOT_AUTHORIZED":
                            throw new NotAuthorizedException("You are not authorized to read table '" + tableName + "'. Please contact your SAP administrator.", ex);
                        case "DATA_BUFFER_EXCEEDED":
                            throw new InvalidOperationException("Result is too wide. Please try a different function module or select fewer columns. See online help for details or contact support.", ex);
                        case "TABLE_NOT_AVAILABLE":
                            throw new Exception("Table not found on this system", ex);
                        default: throw;
                    }
                }
                catch (ABAPRuntimeException ex) when (ex.Description?.Contains("ASSIGN") ?? false)
                {
                    throw new InvalidOperationException("Function module crashed. Try a different function module or deselect some columns (e. g. FLTP). See transaction ST22 and online help for details or contact support.", ex);
                }

                // Metadata is taken only from the first package's FIELDS table.
                if (0 == packages)
                    if (Definition.UpdatesMetadata)
                        GetFields(readTableFunction);

                string outTableName = tableFunction.OutTableName;
                RFCStructureCollection out_data = tables[outTableName].Rows;
                int rows = out_data.Count;

                if (0 == rows)
                {
                    Log(LogLevel.Trace, "No more data available");
                    break;
                }
                else
                    Log(LogLevel.Trace, $"Received package #{packages + 1:N0} ({rows:N0} rows)");

                // The column layout is built once, from FIELDS of the first non-empty package, and
                // reused for all later packages.
                if (null == result)
                {
                    result = new RfcReadTableResult(tables["FIELDS"], encodingInfo.GetEncoding());

                    // Warns once about selected fields whose string length is larger than the
                    // returned column length.
                    StringBuilder truncatedFields = new StringBuilder();
                    foreach (TableField field in result.GetTruncatedFields(selected))
                    {
                        truncatedFields.Append(field.Name).Append(',');
                    }
                    if (0 < truncatedFields.Length)
                    {
                        // Removes the trailing comma.
                        --truncatedFields.Length;
                        Log(LogLevel.Warning, $"The following columns may contain trunacted values: {truncatedFields}. Please consider using a different function module.");
                    }
                }
                // Each package gets a copy that shares the layout but has its own rows and
                // selection, so the template result is never changed.
                var rfcResult = result.ShallowCopy();
                rfcResult.SetRfcRows(out_data);
                processResult(Definition.AdjustsCurrencyDecimals ? CurrencyConverter.WrapResult(this.currencyConverter, rfcResult) : rfcResult);

                rowsTotal += rows;

                // No paging, or a package shorter than requested, means no further data; this also
                // ends the loop after a package capped by the total limit.
                if (0 == rowsPerPackage || rowsPerPackage > rows)
                {
                    Log(LogLevel.Trace, "This was the last package");
                    break;
                }

                tables[outTableName].NewRows();
                ++packages;
            }

            Log(LogLevel.Debug, $"Extraction finished - received {rowsTotal:N0} rows in total");
        }
    }
}
