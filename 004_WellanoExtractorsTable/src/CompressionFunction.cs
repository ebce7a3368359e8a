/*
 * Describes one legacy table-reading function module family to the RFC layer and fills its inputs.
 * TryAddSignature declares the parameter and table layout by hand for the two accepted module
 * names, scaling each character length by LengthFactor. CheckAndFixSignature instead accepts an
 * existing signature that has every required parameter and table. Both paths leave DATA as a byte
 * column, which CompressionResult decodes. SelectFields and SetWhereClause rewrite the FIELDS and
 * OPTIONS tables, and NewExtractor pairs this instance with a CompressionExtractor.
 */
using ERPConnect;
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
	internal sealed class CompressionFunction : TableFunction
	{
		internal CompressionFunction(bool isUnicode) : base(isUnicode)
		{
		}

		/// <summary>
		/// Any other module name returns false without touching the function, so TableFunction.New
		/// can try the next candidate.
		/// </summary>
		protected override bool TryAddSignature(RFCFunction rfcFunction)
		{
			string name = rfcFunction.Name;
			if (!(name == "Z_XTRACT_IS_TABLE_COMPRESSION") && !(name == "Z_XTRACT_IS_TABLE_ZHAW"))
			{
				return false;
			}
			rfcFunction.Exports.Add("QUERY_TABLE", RFCTYPE.CHAR, checked(30 * base.LengthFactor));
			rfcFunction.Exports.Add("ROWCOUNT", RFCTYPE.INT);
			rfcFunction.Exports.Add("PACKAGESIZE", RFCTYPE.INT);
			rfcFunction.Exports.Add("USEFIELDEXITS", RFCTYPE.CHAR, base.LengthFactor);
			RFCParameterCollection imports = rfcFunction.Imports;
			imports.Add("RECLEN", RFCTYPE.INT);
			imports.Add("RECCOUNT", RFCTYPE.INT);
			imports.Add("MORE", RFCTYPE.CHAR, base.LengthFactor);
			imports.Add("RETURN", RFCTYPE.NUM, checked(3 * base.LengthFactor));
			// FIELDS rows carry the requested field name in and the data type, output length,
			// decimals and conversion exit out. Each row is fixed at 368 times LengthFactor.
			rfcFunction.Tables.Add(new RFCTable("OPTIONS", CreateRfcDbOpts()));
			RFCTableColumnCollection rFCTableColumnCollection = new RFCTableColumnCollection();
			checked
			{
				rFCTableColumnCollection.Add("FIELDNAME", 30 * base.LengthFactor, 0, RFCTYPE.CHAR, 30 * base.LengthFactor);
			}
			checked
			{
				rFCTableColumnCollection.Add("DATATYPE", 4 * base.LengthFactor, 0, RFCTYPE.CHAR, 307 * base.LengthFactor);
			}
			checked
			{
				rFCTableColumnCollection.Add("OUTPUTLEN", 6 * base.LengthFactor, 0, RFCTYPE.NUM, 317 * base.LengthFactor);
			}
			checked
			{
				rFCTableColumnCollection.Add("DECIMALS", 6 * base.LengthFactor, 0, RFCTYPE.NUM, 323 * base.LengthFactor);
			}
			checked
			{
				rFCTableColumnCollection.Add("CONVEXIT", 5 * base.LengthFactor, 0, RFCTYPE.CHAR, 363 * base.LengthFactor);
			}
			rFCTableColumnCollection.RowLength = checked(368 * LengthFactor);
			rfcFunction.Tables.Add(new RFCTable("FIELDS", rFCTableColumnCollection));
			// Each DATA row is a single byte column 8000 times LengthFactor wide; a record longer
			// than the rest of a row continues into the next row, which CompressionResult.GetValue
			// stitches together.
			rfcFunction.Tables.Add(new RFCTable("DATA", CreateDataColumns(8000)));
			RFCTableColumnCollection rFCTableColumnCollection2 = new RFCTableColumnCollection();
			rFCTableColumnCollection2.Add("TABNAME", checked(30 * base.LengthFactor), 0, RFCTYPE.CHAR);
			rFCTableColumnCollection2.Add("FIELD", checked(30 * base.LengthFactor), 0, RFCTYPE.CHAR);
			rFCTableColumnCollection2.Add("ALIAS", checked(30 * base.LengthFactor), 0, RFCTYPE.CHAR);
			rFCTableColumnCollection2.Add("SIGN", base.LengthFactor, 0, RFCTYPE.CHAR);
			rFCTableColumnCollection2.Add("OPTION", checked(2 * base.LengthFactor), 0, RFCTYPE.CHAR);
			rFCTableColumnCollection2.Add("LOW", checked(255 * base.LengthFactor), 0, RFCTYPE.CHAR);
			rFCTableColumnCollection2.Add("HIGH", checked(255 * base.LengthFactor), 0, RFCTYPE.CHAR);
			rFCTableColumnCollection2.Add("OPERATOR", checked(3 * base.LengthFactor), 0, RFCTYPE.NUM);
			rfcFunction.Tables.Add(new RFCTable("PKWHERECLAUSE", rFCTableColumnCollection2));
			return true;
		}

		protected override bool CheckAndFixSignature(RFCFunction rfcFunction)
		{
			RFCParameterCollection exports = rfcFunction.Exports;
			RFCParameterCollection imports = rfcFunction.Imports;
			RFCTableCollection tables = rfcFunction.Tables;
			// All eleven parameters and tables listed must be present; PKWHERECLAUSE is not part
			// of this check.
			if (exports.Contains("QUERY_TABLE") && exports.Contains("ROWCOUNT") && exports.Contains("PACKAGESIZE") && exports.Contains("USEFIELDEXITS") && imports.Contains("RECLEN") && imports.Contains("RECCOUNT") && imports.Contains("MORE") && imports.Contains("RETURN") && tables.Contains("OPTIONS") && tables.Contains("FIELDS") && tables.Contains("DATA"))
			{
				// Forcing BYTE on the DATA column makes the rows hold byte arrays, which
				// CompressionResult.GetValue casts to and decodes with the connection's encoding.
				tables["DATA"].Columns[0].Type = RFCTYPE.BYTE;
				return true;
			}
			return false;
		}

		internal override RfcExtractorBase<TableExtractionDefinition> NewExtractor(IR3Connection connection, TableExtractionDefinition definition)
		{
			return new CompressionExtractor(connection, definition, this);
		}

		internal override void SelectFields(IEnumerable<TableField> selection)
		{
			// Existing rows are cleared first so a repeated call replaces the selection, and only
			// the field names are sent. A null or empty selection throws after clearing, leaving
			// FIELDS empty.
			RFCStructureCollection rows = base.RfcFunction.Tables["FIELDS"].Rows;
			rows.Clear();
			if (selection != null)
			{
				foreach (TableField item in selection)
				{
					RFCStructure rFCStructure = rows.Add();
					rFCStructure["FIELDNAME"] = item.Name;
				}
			}
			if (!rows.Any())
			{
				throw new InvalidOperationException("No fields selected.");
			}
		}

		internal override void SetWhereClause(string where)
		{
			// OPTIONS is cleared and refilled with one row per piece that
			// WhereToken.WhereToOptions produces from the WHERE text.
			AppendDbOptions(base.RfcFunction.Tables["OPTIONS"].Rows, where);
		}
	}
}
