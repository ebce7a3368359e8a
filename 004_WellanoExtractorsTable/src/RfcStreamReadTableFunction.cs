/*
 * Describes and fills the RFC interface of the /BODS/ and /SAPDS/ RFC_STREAM_READ_TABLE modules.
 * TryAddSignature declares the export parameters and the PROJECTIONS and SELECTIONS tables, with
 * character widths scaled by LengthFactor. CheckAndFixSignature only verifies that all of them are
 * present. SelectFields and SetWhereClause write a run's field list and filter into those tables,
 * and NewExtractor hands this same instance to the extractor that executes it.
 */
using System;
using System.Collections.Generic;

using ERPConnect;

using Wellano.Extractors.Common;
using Wellano.Logging;

namespace Wellano.Extractors.Table
{
    /// <summary>
    /// Handles the configuration and validation of the RFC_STREAM_READ_TABLE function modules.
    /// </summary>
    internal sealed class RfcStreamReadTableFunction : TableFunction
    {
        public RfcStreamReadTableFunction(bool isUnicode) : base(isUnicode)
        {
        }

        protected override bool TryAddSignature(RFCFunction rfcFunction)
        {
            // The ordinal comparison requires an exact, case-sensitive match with one of the two
            // module names.
            if (!"/BODS/RFC_STREAM_READ_TABLE".Equals(rfcFunction.Name, StringComparison.Ordinal) && !"/SAPDS/RFC_STREAM_READ_TABLE".Equals(rfcFunction.Name, StringComparison.Ordinal))
            {
                return false;
            }

            RFCParameterCollection exports = rfcFunction.Exports;
            // Widths are in characters times LengthFactor. For example, the 30-character table
            // name parameter becomes 60 when LengthFactor is 2.
            exports.Add("QUERY_TABLE", RFCTYPE.RFCTYPE_CHAR, 30 * LengthFactor);
            exports.Add("CALLBACK_FM", RFCTYPE.RFCTYPE_CHAR, 30 * LengthFactor);
            exports.Add("DELIMITER", RFCTYPE.RFCTYPE_CHAR, LengthFactor);
            exports.Add("BATCH_SIZE", RFCTYPE.RFCTYPE_INT);
            exports.Add("NUMB_OF_LINES", RFCTYPE.RFCTYPE_INT);

            RFCTableCollection tables = rfcFunction.Tables;
            // Each PROJECTIONS row holds one field name in 72 characters; SELECTIONS rows hold
            // 255-character filter text.
            RFCTableColumnCollection projectionCols = new RFCTableColumnCollection { { "TEXT", 72 * LengthFactor, RFCTYPE.RFCTYPE_CHAR } };
            RFCTableColumnCollection selectionCols = new RFCTableColumnCollection { { "TEXT", 255 * LengthFactor, RFCTYPE.RFCTYPE_CHAR } };
            tables.Add(new RFCTable("PROJECTIONS", projectionCols));
            tables.Add(new RFCTable("SELECTIONS", selectionCols));
            return true;
        }

        protected override bool CheckAndFixSignature(RFCFunction rfcFunction)
        {
            // Nothing is added here. The result is false as soon as any required parameter or
            // table is missing.
            return rfcFunction.Exports.Contains("QUERY_TABLE") &&
                   rfcFunction.Exports.Contains("CALLBACK_FM") &&
                   rfcFunction.Exports.Contains("DELIMITER") &&
                   rfcFunction.Exports.Contains("BATCH_SIZE") &&
                   rfcFunction.Exports.Contains("NUMB_OF_LINES") &&
                   rfcFunction.Tables.Contains("PROJECTIONS") &&
                   rfcFunction.Tables.Contains("SELECTIONS");
        }

        internal override void SelectFields(IEnumerable<TableField> selection)
        {
            RFCTable projectionsTable = RfcFunction.Tables["PROJECTIONS"];
            // The table is cleared before the null check, so a null selection leaves no
            // projections.
            projectionsTable.Clear();
            
            if (selection == null)
            {
                return;
            }

            foreach (TableField field in selection)
            {
                RFCStructure row = projectionsTable.AddRow();
                row["TEXT"] = field.Name;
            }
        }

        internal override void SetWhereClause(string where)
        {
            AppendDbOptions(RfcFunction.Tables["SELECTIONS"].Rows, where);
        }

        internal override RfcExtractorBase<TableExtractionDefinition> NewExtractor(IR3Connection connection, TableExtractionDefinition definition)
        {
            // The extractor keeps this instance, so the per-run configuration set here is what it
            // executes.
            return new RfcStreamReadTableExtractor(connection, definition, this);
        }
    }
}
