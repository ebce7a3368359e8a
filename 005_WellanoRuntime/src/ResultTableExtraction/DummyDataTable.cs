/*
 * Produces generated placeholder cells shaped by a column list, so a preview can run without
 * reading a source. A caller picks a row through SelectedRowIndex and then reads cells with
 * GetValue. Each value is derived from the cell's row-major position and from the column's result
 * type, length and decimal count. With RowsCount 0 no row can be selected, so every GetValue call
 * throws.
 */
using System;
using System.Collections.Generic;
using Wellano.Extractors.Common;

namespace Wellano.Runtime.ResultTableExtraction;

internal sealed class DummyDataTable : IResultTable {
	private readonly IList<ResultColumn> resultColumns;

	public DummyDataTable(IList<ResultColumn> resultColumns, int rowCount) {
		this.resultColumns = resultColumns ?? throw new ArgumentNullException(nameof(resultColumns));
		RowsCount = rowCount;
	}

	public int ColumnsCount => resultColumns.Count;

	public int RowsCount { get; }

	public int? SelectedRowIndex
	{
		get => selectedRowIndex;
		// Valid indexes are 0 to RowsCount-1, or null to clear the selection. For example, with 5
		// rows the index 5 throws ArgumentOutOfRangeException.
		set {
			if (value.HasValue) {
				int i = value.Value;
				if (0 > i || RowsCount <= i) throw new ArgumentOutOfRangeException(nameof(value));
				selectedRowIndex = i;
			}
			else {
				selectedRowIndex = null;
			}
		}
	}

	private int? selectedRowIndex = null;

	public object GetValue(int columnIndex) {
		if ( ! selectedRowIndex.HasValue ) throw new InvalidOperationException("No row selected");
		if ( 0 > columnIndex || ColumnsCount <= columnIndex ) throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex, null);
		// The position is row-major. With 3 columns, row 2 and column 1 give 2*3+1 = 7, and that
		// number seeds every generated value below.
		int cellIndex = selectedRowIndex.Value * ColumnsCount + columnIndex;
		ResultColumn column = resultColumns[columnIndex];
		switch (column.ResultType) {
			case ResultType.ANSI_Char:
			case ResultType.UNICODE_Char:
				string strValue = "abc" + cellIndex;
				// The string is truncated only for a positive Length. For example, cell 12 gives
				// "abc12", which becomes "abc" when Length is 3.
				if ( strValue.Length > column.Length && 0 < column.Length ) strValue = strValue.Substring(0, column.Length);
				return strValue;
			case ResultType.String_Number: {
				string numStrValue = cellIndex.ToString();
				// The number is cut or zero-padded to exactly Length characters. Cell 7 with
				// Length 3 gives "007", and cell 1234 with Length 2 gives "12".
				if (numStrValue.Length > column.Length)
					numStrValue = numStrValue.Substring(0, column.Length);
				else
					numStrValue = numStrValue.PadLeft(column.Length, '0');
				return numStrValue;
			}
			case ResultType.ANSI_Date:
				// This TimeSpan constructor takes ticks, and the offset is under 100 ticks, so
				// every cell formats as 20040229.
				var dtValue6 = new DateTime(2004, 02, 29) + new TimeSpan(cellIndex % 100);
				return dtValue6.ToString("yyyyMMdd");
			case ResultType.ANSI_Time:
				// The time counts seconds from 11:11:11. Cell 10 gives "111121", and hours wrap
				// past midnight.
				var dtValue7 = new DateTime(1, 1, 1, 11, 11, 11) + TimeSpan.FromSeconds(cellIndex);
				return dtValue7.ToString("HHmmss");
			case ResultType.ANSI_TimeStamp:
				// This is the current UTC time, so the value differs between calls.
				return DateTime.UtcNow;
			case ResultType.DottedDateYYYYMMDD: {
				var dtValue3 = 20040229111111m;
				// The result is a decimal, not a string. Cell 5 gives 20040229111116.
				return dtValue3 + cellIndex;
			}
			case ResultType.DottedTimeHHMMSS: {
				var dtValue4 = 20040229133701.2345678m;
				return dtValue4 + 0.0000001m * cellIndex;
			}
			case ResultType.PhillipinesCalendar: {
				var dtValue5 = new DateTime(2004, 02, 01);
				// The date advances one month per cell. Cell 3 gives "200405".
				dtValue5 = dtValue5.AddMonths(cellIndex);
				return dtValue5.ToString("yyyyMM");
			}
			case ResultType.DecimalFixedPoint: {
				var decimalValue = 2.71828182845904m * cellIndex;
				int decimalCount = column.DecimalsCount;
				// The value is rounded to the column's decimal count. Cell 2 with 3 decimals gives
				// 5.43656365691808, which rounds to 5.437.
				return decimal.Round(decimalValue, decimalCount);
			}
			case ResultType.Integer:
				return cellIndex % int.MaxValue;
			case ResultType.Long:
				// cellIndex is widened here, so the boxed result is a long, unlike the int that
				// Integer returns.
				return cellIndex % long.MaxValue;
			case ResultType.Double:
				return Math.PI * cellIndex;
			case ResultType.VarByte:
			case ResultType.VarByteBitSet: {
				// Every row gets the same Length bytes 0, 1, 2, and so on, wrapping to 0 after
				// 254.
				byte[] bytes = new byte[column.Length];
				for (int b = 0; b < column.Length; ++b) {
					bytes[b] = (byte)(b % 0xFF);
				}

				return bytes;
			}
			case ResultType.VarBinary: {
				// The length varies per cell from 0 to 99. Cell 0 gives an empty array.
				int length = cellIndex % 100;
				byte[] bytes = new byte[length];
				for (int b = 0; b < length; ++b) {
					bytes[b] = (byte)(b % 0xFF);
				}

				return bytes;
			}
			case ResultType.Short:
				return (short)(cellIndex % short.MaxValue);
			case ResultType.Byte:
				return (byte)(cellIndex % byte.MaxValue);
			default:
				// Any result type without a case fails here rather than yielding a value.
				throw new InvalidOperationException($"Cannot generate preview data for {nameof(ResultType)} '{column.ResultType}'");
		}
	}

	/// <summary>
	/// The copy shares the column list and row count but starts with no row selected.
	/// </summary>
	public IResultTable ShallowCopy() {
		return new DummyDataTable(resultColumns, RowsCount);
	}
}
