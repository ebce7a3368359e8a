/*
 * Extends the shared read-table signature for the two READ_TABLE2 module names with an OUT_TABLE
 * import and five output tables of fixed widths, all with byte data columns. OutTableName reports
 * the name held in OUT_TABLE after a call.
 */
using ERPConnect;
using System;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
	internal sealed class RfcReadTable2Function : RfcReadTableBaseFunction
	{
		private static readonly int[] OutputWidths = new int[5] { 128, 512, 2048, 8192, 30000 };

		internal override string OutTableName => (string)base.RfcFunction.Imports["OUT_TABLE"].ParamValue;

		public RfcReadTable2Function(bool isUnicode)
			: base(isUnicode)
		{
		}

		private static string GetTableName(int width)
		{
			// For example, width 512 gives TBLOUT512.
			return FormattableString.Invariant($"TBLOUT{width}");
		}

		protected override bool TryAddSignature(RFCFunction rfcFunction)
		{
			string text = rfcFunction?.Name;
			if (!(text == "/SAPDS/RFC_READ_TABLE2") && !(text == "/BODS/RFC_READ_TABLE2"))
			{
				return false;
			}
			if (!base.TryAddSignature(rfcFunction))
			{
				return false;
			}
			rfcFunction.Imports.Add("OUT_TABLE", RFCTYPE.CHAR, checked(30 * base.LengthFactor));
			int[] outputWidths = OutputWidths;
			foreach (int width in outputWidths)
			{
				rfcFunction.Tables.Add(new RFCTable(GetTableName(width), CreateDataColumns(width)));
			}
			return true;
		}

		protected override bool CheckAndFixSignature(RFCFunction rfcFunction)
		{
			if (!base.CheckAndFixSignature(rfcFunction))
			{
				return false;
			}
			if (!rfcFunction.Imports.Contains("OUT_TABLE"))
			{
				return false;
			}
			RFCTableCollection tables = rfcFunction.Tables;
			int[] outputWidths = OutputWidths;
			foreach (int width in outputWidths)
			{
				if (!tables.Contains(GetTableName(width)))
				{
					return false;
				}
			}
			// The data columns are switched to BYTE only after all five tables are found, so a
			// signature rejected here has none of its output tables changed.
			outputWidths = OutputWidths;
			foreach (int width2 in outputWidths)
			{
				tables[GetTableName(width2)].Columns[0].Type = RFCTYPE.BYTE;
			}
			return true;
		}
	}
}
