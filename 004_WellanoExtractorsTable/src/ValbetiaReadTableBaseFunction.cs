/*
 * Shared base for the VALBETIA read-table modules. It sorts each selected field into a flat or a
 * deep column set and receives results through a PROCESS_PACKAGE callback. SetCallbacks must run
 * before execution: it stores the logger, consumer and cancellation token, builds both column sets
 * and a map from selection order to their position, and registers the callbacks. ProcessPackage
 * reconciles the two parts' row counts, passes a shallow copy of a result template to the consumer
 * (through currency conversion once enabled), and records failures instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

using ERPConnect;

using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;
using Wellano.Logging;

using static Wellano.Logging.LogExtensions;

namespace Wellano.Extractors.Table
{
    internal abstract class ValbetiaReadTableBaseFunction : TableFunction
    {
        /// <summary>
        /// Null until SetCallbacks runs; until then Log does nothing.
        /// </summary>
        private ILog logger;

        protected abstract string LogSource { get; }

        /// <summary>
        /// Gets or sets the number of rows processed.
        /// </summary>
        /// <value>
        /// The received rows count.
        /// </value>
        internal int ReceivedRowsCount { get; private set; }

        /// <summary>
        /// Set by ProcessPackage with a ValbetiaReadTableException wrapper; nothing in this class
        /// resets it.
        /// </summary>
        internal Exception CallbackException { get; set; }

        /// <summary>
        /// The subclass supplies the callback table name under which flat columns arrive.
        /// </summary>
        protected abstract string FlatPackageName { get; }
        private bool hasFlatColumns;

        private bool hasDeepColumns;

        private ValbetiaReadTableResult resultTemplate;

        private int packageNumber;

        private Action<IResultTable> processResult;

        private CancellationToken cancellationToken;

        internal ValbetiaReadTableBaseFunction(bool isUnicode) : base(isUnicode)
        {
        }

        internal abstract void SetJoins(IEnumerable<Join> joins);

        internal abstract void SetHavingClause(string having);

        internal abstract bool SetOrderByClause(string orderBy);
        internal abstract void SetOrderByFields(IEnumerable<OrderByField> orderByFields);

        protected void Log(LogLevel level, string message)
        {
            logger?.Log(LogSource, level, message);
        }

        protected void Debug(string message) => Log(LogLevel.Debug, message);

        private CurrencyConverter currencyConverter;
        private bool convertCurrency;

        internal override RfcExtractorBase<TableExtractionDefinition> NewExtractor(IR3Connection connection, TableExtractionDefinition definition)
        {
            return new ValbetiaReadTableExtractor(connection, definition, this);
        }

        /// <summary>
        /// Once enabled, conversion stays on for this instance.
        /// </summary>
        public void EnableCurrencyConversion(CurrencyConverter converter)
        {
            currencyConverter = converter ?? throw new ArgumentNullException(nameof(converter));
            convertCurrency = true;
        }

        internal void SetCallbacks(ILog runLogger, IEnumerable<TableField> selectedFields, Action<IResultTable> resultCallback, CancellationToken cancellation)
        {
            logger = runLogger;
            processResult = resultCallback;
            cancellationToken = cancellation;

            var flatColumns = new RFCTableColumnCollection();
            var deepColumns = new RFCTableColumnCollection();
            // Entry i tells whether the i-th selected field lives in the deep set and its index
            // there. For example, CHAR, STRING, NUMC gives (false,0), (true,0), (false,1).
            var mapping = new List<(bool deep, int index)>();

            foreach (var field in selectedFields)
            {
                // The column number is the field's 1-based position in selection order, taken
                // before its mapping entry is added.
                var column = TableFieldToRfcTableColumn(field, 1 + mapping.Count, LengthFactor == 2);
                var type = field.AbapType;

                // Only RAWSTRING, STRING and SSTRING go to the deep set.
                if (type == AbapType.RAWSTRING || type == AbapType.STRING || type == AbapType.SSTRING)
                {
                    mapping.Add((true, deepColumns.Count));
                    deepColumns.Add(column);
                }
                else
                {
                    mapping.Add((false, flatColumns.Count));
                    flatColumns.Add(column);
                }
            }

            // These flags decide both which members the callback declares and which ones
            // ProcessPackage reads.
            hasFlatColumns = 0 < flatColumns.Count;
            hasDeepColumns = 0 < deepColumns.Count;

            resultTemplate = new ValbetiaReadTableResult(mapping);
            
            var callbackFunctions = RfcFunction.CallbackFunctions;
            // Clearing first keeps repeated runs from stacking duplicate callbacks.
            callbackFunctions.Clear();

            var processPackage = new RFCCallbackFunction("PROCESS_PACKAGE", ProcessPackage);

            if (hasFlatColumns)
            {
                processPackage.Tables.Add(new RFCTable(FlatPackageName, flatColumns));
            }

            if (hasDeepColumns)
            {
                // Deep columns arrive as a table-typed import parameter named DEEP, not as a
                // callback table.
                processPackage.Imports.Add(new RFCParameter("DEEP", RFCTYPE.RFCTYPE_TABLE, deepColumns.RowLength, 0, new RFCTable("DEEP", deepColumns)));
            }

            processPackage.Exports.Add(new RFCParameter("REQUEST_ABORT", RFCTYPE.RFCTYPE_CHAR, LengthFactor));

            callbackFunctions.Add(processPackage);

            // Subclass callbacks are registered after PROCESS_PACKAGE.
            foreach(var callback in GetCallbackFunctions())
            {
                callbackFunctions.Add(callback);
            }
        }

        protected virtual void ProcessPackage(RFCCallbackFunction callbackFunction)
        {
            try
            {
                RFCTable flat = null;
                var tables = callbackFunction.Tables;
                if (hasFlatColumns)
                {
                    flat = tables[FlatPackageName];
                }

                RFCParameter deepParam = null;
                RFCTable deep = null;
                if (hasDeepColumns)
                {
                    deepParam = callbackFunction.Imports["DEEP"];
                    deep = (RFCTable)deepParam.ParamValue;
                }

                int flatCount = flat?.RowCount ?? 0;
                int deepCount = deep?.RowCount ?? 0;

                int count;
                // Examples: flat 100 and deep 100 give 100; flat 100 and deep 0 give 100; flat 0
                // and deep 50 give 50; flat 100 and deep 40 throw.
                if (deepCount == 0 || deepCount == flatCount)
                {
                    count = flatCount;
                }
                else if (flatCount == 0)
                {
                    count = deepCount;
                }
                else
                {
                    throw new ProtocolViolationException($"Received inconsistent row counts - flat {flatCount:N0}, deep {deepCount:N0}");
                }

                // An empty package is only logged as a warning: REQUEST_ABORT is not written, but
                // packageNumber still advances.
                if (count == 0)
                {
                    Log(LogLevel.Warning, $"Received package #{(packageNumber + 1):N0} (empty)");
                }
                else
                {
                    Log(LogLevel.Debug, $"Received package #{(packageNumber + 1):N0} ({count:N0} rows)");

                    ReceivedRowsCount += count;

                    // The shallow copy gives each package its own row references while the column
                    // mapping stays shared.
                    var rows = (ValbetiaReadTableResult)resultTemplate.ShallowCopy();
                    rows.SetRfcRows(flat?.Rows, deep?.Rows);
                    processResult(convertCurrency ? CurrencyConverter.WrapResult(currencyConverter, rows) : rows);

                    // This runs only after the consumer has returned from processResult.
                    flat?.NewRows();
                    deep?.NewRows();

                    callbackFunction.Exports["REQUEST_ABORT"].ParamValue = cancellationToken.IsCancellationRequested ? "X" : " ";
                }

                ++packageNumber;
            }
            catch (Exception ex)
            {
                // Requesting an abort and storing the error keeps the exception from being thrown
                // inside the RFC callback.
                callbackFunction.Exports["REQUEST_ABORT"].ParamValue = "X";

                CallbackException = new ValbetiaReadTableException("An error occured in PROCESS_PACKAGE callback.", ex);
            }
        }

        protected abstract IEnumerable<RFCCallbackFunction> GetCallbackFunctions();

        protected abstract RFCTableColumn TableFieldToRfcTableColumn(TableField field, int columnIndex, bool isUnicode);
    }
}
