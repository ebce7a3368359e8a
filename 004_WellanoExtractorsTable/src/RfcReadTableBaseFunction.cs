/*
 * Declares the RFC signature shared by the read-table function modules: exports for the table
 * name, the rows to skip and the row count, plus OPTIONS and FIELDS tables. It also verifies that
 * signature and fills FIELDS from a field selection with consecutive offsets. OPTIONS is filled
 * from a WHERE clause. It creates the RfcReadTableExtractor that drives the calls. Subclasses add
 * their module-specific parameters and name the table that carries the returned rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Extractors.Common;
using ERPConnect;

namespace Wellano.Extractors.Table
{
    internal abstract class RfcReadTableBaseFunction : TableFunction
    {
        /// <summary>
        /// When true, SelectFields accepts an empty selection, because the extractor then takes the
        /// field list from the FIELDS table returned by the first call.
        /// </summary>
        internal bool UpdatesMetadata { get; set; }

        /// <summary>
        /// Name of the table that holds the returned rows; the extractor reads each package from it
        /// after every call.
        /// </summary>
        internal abstract string OutTableName { get; }

        protected RfcReadTableBaseFunction(bool isUnicode)
            : base(isUnicode) { }

        protected override bool TryAddSignature(RFCFunction rfcFunction)
        {
            // Character lengths are scaled by LengthFactor from the base class, so QUERY_TABLE is
            // 30 characters times that factor.
            rfcFunction.Exports.Add("QUERY_TABLE", RFCTYPE.RFCTYPE_CHAR, 30 * LengthFactor);
            rfcFunction.Exports.Add("ROWSKIPS", RFCTYPE.RFCTYPE_INT);
            rfcFunction.Exports.Add("ROWCOUNT", RFCTYPE.RFCTYPE_INT);

            rfcFunction.Tables.Add(new RFCTable("OPTIONS", CreateRfcDbOpts()));

            // FIELDS gets exactly five columns, and CheckAndFixSignature requires that count, so a
            // column added or removed here must be matched there.
            RFCTableColumnCollection fieldsMeta = new RFCTableColumnCollection();
            fieldsMeta.Add("FIELDNAME", 30 * LengthFactor, RFCTYPE.RFCTYPE_CHAR);
            fieldsMeta.Add("OFFSET", 6 * LengthFactor, RFCTYPE.RFCTYPE_NUM);
            fieldsMeta.Add("LENGTH", 6 * LengthFactor, RFCTYPE.RFCTYPE_NUM);
            fieldsMeta.Add("TYPE", LengthFactor, RFCTYPE.RFCTYPE_CHAR);
            fieldsMeta.Add("FIELDTEXT", 60 * LengthFactor, RFCTYPE.RFCTYPE_CHAR);

            rfcFunction.Tables.Add(new RFCTable("FIELDS", fieldsMeta));

            return true;
        }

        /// <summary>
        /// Returns true only if the function holds every export and table that TryAddSignature adds
        /// and FIELDS has five columns; nothing is changed here.
        /// </summary>
        protected override bool CheckAndFixSignature(RFCFunction rfcFunction)
        {
            return null != rfcFunction
                && null != rfcFunction.Exports
                && null != rfcFunction.Tables
                && rfcFunction.Exports.Contains("QUERY_TABLE")
                && rfcFunction.Exports.Contains("ROWSKIPS")
                && rfcFunction.Exports.Contains("ROWCOUNT")
                && rfcFunction.Tables.Contains("OPTIONS")
                && rfcFunction.Tables.Contains("FIELDS")
                && 5 == rfcFunction.Tables["FIELDS"].Columns.Count;
        }

        internal override RfcExtractorBase<TableExtractionDefinition> NewExtractor(IR3Connection connection, TableExtractionDefinition definition)
        {
            return new RfcReadTableExtractor(connection, definition, this);
        }

        /// <summary>
        /// FIELDS is cleared first so repeated calls don't pile up rows. Offsets accumulate: fields
        /// with string lengths 10, 4 and 8 get offsets 0, 10 and 14. A null selection leaves the
        /// table empty.
        /// </summary>
        internal override void SelectFields(IEnumerable<TableField> selection)
        {
            RFCStructureCollection fields = RfcFunction.Tables["FIELDS"].Rows;

            fields.Clear();

            int offset = 0;
            if (null != selection)
                foreach (TableField field in selection)
                {
                    RFCStructure row = fields.Add();
                    row["FIELDNAME"] = field.Name;
                    row["OFFSET"] = offset;
                    int length = field.AbapType.ToStringLength(field.Length, field.DecimalCount);
                    row["LENGTH"] = length;
                    offset += length;
                    // A type with no ABAP type id is sent as a blank character.
                    row["TYPE"] = field.AbapType.ToAbapTypeId() ?? ' ';
                }

            // An empty selection is allowed only while metadata is being updated.
            if (!fields.Any() && !UpdatesMetadata)
                throw new InvalidOperationException("no fields selected");
        }

        internal override void SetWhereClause(string where)
        {
            AppendDbOptions(RfcFunction.Tables["OPTIONS"].Rows, where);
        }
    }
}
