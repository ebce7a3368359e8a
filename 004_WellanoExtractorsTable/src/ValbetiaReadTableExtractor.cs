/*
 * Runs one table extraction as a single remote function call. Run first prepares the definition
 * (optional currency conversion, then DisableSuperfluousConversions). It then writes the package
 * size, row cap and background-job flag into the function's exports, and passes fields, WHERE,
 * joins, ORDER BY fields, view parameters, HAVING and ORDER BY text to the wrapped table function.
 * It registers the callbacks before Connection.Execute, during which packages reach processPackage
 * through those callbacks. Afterwards any error a callback stored is rethrown, then cancellation
 * is checked, and finally the row total is logged.
 */
using ERPConnect;
using System;
using System.Linq;
using System.Threading;
using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;
using Wellano.Logging;
using static System.String;

namespace Wellano.Extractors.Table
{
    /// <summary>
    /// Drives one table extraction through a /VALBETIA/READ_TABLE style function module: fills its
    /// parameters from the definition, runs it once, and hands received packages to the caller
    /// through the function's callbacks.
    /// </summary>
    internal class ValbetiaReadTableExtractor : RfcExtractorBase<TableExtractionDefinition>
    {
        /// <summary>
        /// Copied from Run's argument so the token is still at hand after Connection.Execute
        /// returns, where cancellation is checked one last time.
        /// </summary>
        private CancellationToken cancellationToken;
        private readonly ValbetiaReadTableBaseFunction tableFunction;

        protected override string LogSource { get; } = nameof(ValbetiaReadTableExtractor);

        private void Info(string message) => Log(LogLevel.Info, message);
        private void Debug(string message) => Log(LogLevel.Debug, message);
        private void Warn(string message) => Log(LogLevel.Warning, message);

        internal ValbetiaReadTableExtractor(IR3Connection connection, TableExtractionDefinition definition, ValbetiaReadTableBaseFunction tableFunction)
            : base(connection, definition)
        {
            this.tableFunction = tableFunction ?? throw new ArgumentNullException(nameof(tableFunction));
        }

        /// <summary>
        /// Builds the currency converter over the selected fields and attaches it to the table
        /// function. The second lambda finds a field's reference field by its position in the
        /// materialized list, using exact table and field name equality. For example, with fields
        /// [T.A, T.B, T.C] and a field whose reference is T.C it returns 2. It returns null when no
        /// selected field matches, and the first match wins when names repeat.
        /// </summary>
        private void InitializeCurrencyConversion()
        {
            var fields = Definition.GetSelectedFields().ToList();
            tableFunction.EnableCurrencyConversion(CurrencyConverter.Create(Connection, fields, field => field.ShouldConvertCurrency,
                field =>
                {
                    for (var referenceFieldIndex = 0; referenceFieldIndex < fields.Count; referenceFieldIndex++)
                    {
                        if (fields[referenceFieldIndex].Table.Name == field.ReferenceTableName
                            && fields[referenceFieldIndex].Name == field.ReferenceFieldName)
                        {
                            return referenceFieldIndex;
                        }
                    }

                    return null;
                },
                RunLogger?.WithoutSource));
        }

        protected override void Run(Action<IResultTable> processPackage, CancellationToken cancellationToken)
        {
            if (Definition.AdjustsCurrencyDecimals)
            {
                InitializeCurrencyConversion();
            }

            Definition.DisableSuperfluousConversions();

            this.cancellationToken = cancellationToken;

            var rfcFunction = tableFunction.RfcFunction;
            Info($"Starting extraction - using function module {rfcFunction.Name}");

            // Checked after the start message is logged, so a request with UpdatesMetadata still
            // writes that line before it fails.
            if (Definition.UpdatesMetadata)
            {
                throw new InvalidOperationException("UpdatesMetadata is set but not supported.");
            }

            // ROWS_PER_PACKAGE, ROWS_MAX and RUN_AS_JOB are read through the indexer and must
            // exist in the signature; BKG_JOB_TIMEOUT is only written when the function declares
            // it.
            var exports = rfcFunction.Exports;
            var rowsPerPackage = exports["ROWS_PER_PACKAGE"];
            var rowLimit = exports["ROWS_MAX"];
            var runInBackgroundJob = exports["RUN_AS_JOB"];
            if (exports.Contains("BKG_JOB_TIMEOUT"))
            {
                exports["BKG_JOB_TIMEOUT"].ParamValue = Definition.BackgroundJobTimeout;
            }
            var whereClause = Definition.EffectiveWhereClause;

            rowsPerPackage.ParamValue = Definition.RowsPerPackage;
            rowLimit.ParamValue = Definition.RowLimit;
            // ABAP flag convention: "X" for true, a single space for false.
            runInBackgroundJob.ParamValue = Definition.RunInBackgroundJob ? "X" : " ";

            tableFunction.SelectFields(Definition.GetSelectedFields());
            tableFunction.SetWhereClause(whereClause);
            tableFunction.SetJoins(Definition.Joins);
            tableFunction.SetOrderByFields(Definition.OrderByFields);

            // Optional import VIEW_PARAMETERS
            if (rfcFunction.Tables.Contains("VIEW_PARAMETERS"))
            {
                var viewParameters = rfcFunction.Tables["VIEW_PARAMETERS"];

                // Adds one row per parameter of each table, ordered by Position within that table;
                // tables with no view parameters add nothing.
                foreach (var viewDefinition in Definition.Tables)
                {
                    foreach (var viewParameter in viewDefinition.ViewParameters.OrderBy(p => p.Position))
                    {
                        var row = viewParameters.AddRow();
                        row["VIEW_NAME"] = viewDefinition.Name;
                        row["PARAM_NAME"] = viewParameter.Name;
                        row["VALUE"] = viewParameter.Value;
                        Info($"Providing value '{viewParameter.Value}' for view parameter '{viewParameter.Name}' of '{viewDefinition.Name}'");
                    }
                }
            }

            // Callbacks are registered before Connection.Execute, because the remote side calls
            // them during that call to deliver packages and report errors.
            tableFunction.SetCallbacks(RunLogger?.WithoutSource, Definition.GetSelectedFields(), processPackage, cancellationToken);

            var whereLog = IsNullOrEmpty(whereClause) ? "WHERE clause is empty." : "WHERE " + whereClause;
            Debug(whereLog);

            if (!IsNullOrEmpty(Definition.HavingClause))
            {
                // HAVING is only forwarded when at least one selected field has an aggregate
                // function; otherwise it is dropped with a warning and the call runs without it.
                if (Definition.GetSelectedFields().All(f => f.AggregateFunction == AggregateFunction.None))
                {
                    Warn("Ignoring HAVING clause, because no aggregate functions defined.");
                }
                else
                {
                    Debug("HAVING " + Definition.HavingClause);
                    tableFunction.SetHavingClause(Definition.HavingClause);
                }
            }
            else
            {
                Debug("HAVING clause is empty.");
            }

            SetOrderByClause();

            if (Definition.RowLimit != 0)
            {
                Warn($"Extraction is limited to {Definition.RowLimit:N0} rows in total.");
            }

            // Reads back the flag that was just written, so "X" selects the background-job
            // messages and " " the dialog one.
            if (AbapString.ParseBoolean((string)runInBackgroundJob.ParamValue))
            {
                Debug("Data will be extracted in background work process.");
                Debug($"Background job timeout: {Definition.BackgroundJobTimeout} seconds.");
            }
            else
            {
                Debug("Data will be extracted in dialog work process.");
            }

            // The cast expects ROWS_PER_PACKAGE to hold an int; a value of 0 is logged as not set.
            var rowsPerPackageLog = (int)rowsPerPackage.ParamValue == 0
                ? "Rows per package not set."
                : $"Fetching packages ({rowsPerPackage.ParamValue:N0} rows per package).";
            Debug(rowsPerPackageLog);

            // Blocks until the remote function finishes, while packages and error reports come in
            // through the registered callbacks.
            Connection.Execute(rfcFunction);

            // A stored callback error takes precedence over cancellation, because it is thrown
            // before the token is checked.
            var exception = tableFunction.CallbackException;
            if (exception != null)
            {
                throw exception;
            }

            this.cancellationToken.ThrowIfCancellationRequested();

            Info($"Extraction finished - received {tableFunction.ReceivedRowsCount:N0} rows in total.");
        }

        /// <summary>
        /// Empty clauses are skipped; otherwise the table function reports whether it accepted the
        /// clause, and that only changes which message is logged.
        /// </summary>
        private void SetOrderByClause()
        {
            if (IsNullOrEmpty(Definition.OrderByClause))
            {
                return;
            }

            var isOrderBySupported = tableFunction.SetOrderByClause(Definition.OrderByClause);
            if (isOrderBySupported)
            {
                Debug("ORDER BY " + Definition.OrderByClause);
            }
            else
            {
                Warn("ORDER BY is defined, but not supported by function module");
            }
        }
    }
}
