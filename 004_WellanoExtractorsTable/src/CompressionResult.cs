/*
 * Exposes one fetched package of fixed-layout records as a table of rows and columns. The main
 * constructor turns the FIELDS rows into per-column byte lengths and running offsets, and
 * SetRfcRows attaches the raw DATA rows with the record count and size. Setting SelectedRowIndex
 * fixes a record's byte offset. GetValue then cuts a column's bytes out of the DATA rows, across
 * row boundaries if needed, decodes them, trims them, applies the PERI7 and EXCRT conversions and
 * parses the text to a typed value. ShallowCopy shares the column layout, so each package needs
 * only SetRfcRows.
 */
using ERPConnect;
using System;
using System.Text;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
	internal sealed class CompressionResult : IResultTable
	{
		/// <summary>
		/// Layout and conversion flags for one column, all taken from one FIELDS row.
		/// </summary>
		private sealed class CompressionField
		{
			internal string name;

			internal int length;

			internal int offset;

			internal bool isPeri7;

			internal bool isExcrt;

			internal int decimalsCount;

			internal bool trimStart;

			internal AbapType abapType;
		}

		private readonly CompressionField[] compressionFields;

		private readonly Encoding encoding;

		/// <summary>
		/// Byte width of one DATA row; records are packed back to back across these rows.
		/// </summary>
		private readonly int rfcRowSize;

		private readonly bool usesConversionRoutines;

		private RFCStructureCollection rfcRows;

		private int? selectedRowIndex;

		private int selectedRowOffset;

		/// <summary>
		/// Byte length of one record as passed to SetRfcRows; it differs from rfcRowSize.
		/// </summary>
		private int rowSize;

		public int ColumnsCount
		{
			get;
		}

		public int RowsCount
		{
			get;
			private set;
		}

		/// <summary>
		/// Valid indexes run from 0 to RowsCount - 1, and null deselects. The offset is the index
		/// times the record size, so index 3 with 240-byte records starts at byte 720.
		/// </summary>
		public int? SelectedRowIndex { get {
			return selectedRowIndex;
		} set {
			if (value.HasValue) {
				int valueOrDefault = value.Value;
				if (0 > valueOrDefault || RowsCount <= valueOrDefault) {
					throw new ArgumentOutOfRangeException("value");
				}
				selectedRowIndex = valueOrDefault;
				selectedRowOffset = checked(valueOrDefault * rowSize);
			} else {
				selectedRowIndex = null;
				selectedRowOffset = 0;
			}
		} }

		/// <summary>
		/// Copies the layout and current rows by reference. The selected row is not copied, so a
		/// copy starts with no row selected.
		/// </summary>
		private CompressionResult(CompressionResult copyFrom)
		{
			compressionFields = copyFrom.compressionFields;
			encoding = copyFrom.encoding;
			rfcRowSize = copyFrom.rfcRowSize;
			usesConversionRoutines = copyFrom.usesConversionRoutines;
			ColumnsCount = copyFrom.ColumnsCount;
			rfcRows = copyFrom.rfcRows;
			RowsCount = copyFrom.RowsCount;
			rowSize = copyFrom.rowSize;
		}

		internal CompressionResult(RFCTable rfcFields, Encoding encoding, int rfcRowSize, bool usesConversionRoutines)
		{
			if (rfcFields == null)
			{
				throw new ArgumentNullException("rfcFields");
			}
			this.encoding = encoding ?? throw new ArgumentNullException("encoding");
			this.rfcRowSize = rfcRowSize;
			this.usesConversionRoutines = usesConversionRoutines;
			RFCStructureCollection rows = rfcFields.Rows;
			int count = rows.Count;
			if (0 >= count)
			{
				throw new ArgumentOutOfRangeException("rfcFields", "fields table must contain at least one row");
			}
			compressionFields = new CompressionField[count];
			int codePage = encoding.CodePage;
			// Code pages 1200 and 1201 are UTF-16 little and big endian, where each character
			// takes two bytes.
			bool flag = 1200 == codePage || 1201 == codePage;
			int num = (flag ? 2 : 1);
			int num2 = 0;
			for (int i = 0; i < count; i = checked(i + 1))
			{
				CompressionField compressionField2 = (compressionFields[i] = new CompressionField());
				RFCStructure rFCStructure = rows[i];
				compressionField2.name = (string)rFCStructure["FIELDNAME"];
				// Offsets accumulate in FIELDS order. For example, OUTPUTLEN 10 and then 4 under
				// UTF-16 give lengths 20 and 8 at offsets 0 and 20.
				compressionField2.length = checked(num * AbapString.ParseUnsignedInteger((string)rFCStructure["OUTPUTLEN"]));
				compressionField2.offset = num2;
				num2 = checked(num2 + compressionField2.length);
				compressionField2.decimalsCount = AbapString.ParseUnsignedInteger((string)rFCStructure["DECIMALS"]);
				string text = (string)rFCStructure["CONVEXIT"];
				if (!(text == "PERI7"))
				{
					if (text == "EXCRT")
					{
						compressionField2.isExcrt = true;
					}
				}
				else
				{
					compressionField2.isPeri7 = true;
				}
				string text2 = (string)rFCStructure["DATATYPE"];
				// These decimal floating types are trimmed at both ends. When conversion routines
				// are on, so are the AbapType values 1 through 5 and RAWSTRING.
				if (text2 == "D16R" || text2 == "D16D" || text2 == "D34R" || text2 == "D34D")
				{
					compressionField2.trimStart = true;
				}
				compressionField2.abapType = AbapColumn.FromDdicType(text2);
				if (!usesConversionRoutines)
				{
					continue;
				}
				AbapType abapType = compressionField2.abapType;
				if ((uint)(abapType - 1) <= 4u || abapType == AbapType.RAWSTRING)
				{
					compressionField2.trimStart = true;
				}
			}
			ColumnsCount = compressionFields.Length;
		}

		internal void SetRfcRows(RFCStructureCollection rows, int count, int size)
		{
			rfcRows = rows ?? throw new ArgumentNullException("rows");
			RowsCount = count;
			rowSize = size;
			selectedRowIndex = null;
			selectedRowOffset = 0;
		}

		public object GetValue(int columnIndex)
		{
			if (!selectedRowIndex.HasValue)
			{
				throw new InvalidOperationException("No row selected");
			}
			if (0 > columnIndex || ColumnsCount <= columnIndex)
			{
				throw new ArgumentOutOfRangeException("columnIndex", columnIndex, null);
			}
			CompressionField compressionField2;
			string text;
			try
			{
				compressionField2 = compressionFields[columnIndex];
				int num = checked(selectedRowOffset + compressionField2.offset);
				// Locates the field in the packed stream; with 8000-byte DATA rows, byte 16010
				// lies in row 2 at position 10.
				int num2 = num / rfcRowSize;
				int num3 = num % rfcRowSize;
				byte[] array = (byte[])rfcRows[num2, 0];
				// The fast path applies when the field ends before the row's last byte. Otherwise
				// bytes are copied chunk by chunk, moving to the next DATA row whenever the
				// current one is used up. For example, position 7990 with length 20 takes 10 bytes
				// from one row and 10 from the next.
				if (rfcRowSize > checked(num3 + compressionField2.length))
				{
					text = encoding.GetString(array, num3, compressionField2.length);
				}
				else
				{
					byte[] array2 = new byte[compressionField2.length];
					int num4 = 0;
					int num5;
					while (0 < (num5 = checked(compressionField2.length - num4)))
					{
						if (rfcRowSize == num3)
						{
							array = (byte[])rfcRows[num2 = checked(num2 + 1), 0];
							num3 = 0;
						}
						int num6 = checked(rfcRowSize - num3);
						int num7 = ((num5 > num6) ? num6 : num5);
						Buffer.BlockCopy(array, num3, array2, num4, num7);
						num4 = checked(num4 + num7);
						num3 = checked(num3 + num7);
					}
					text = encoding.GetString(array2);
				}
			}
			catch (Exception innerException)
			{
				throw new ValueAccessException(columnIndex, selectedRowIndex.Value, innerException);
			}
			try
			{
				// trimStart fields lose spaces at both ends; all other fields lose only trailing
				// spaces.
				text = (compressionField2.trimStart ? text.Trim(' ') : text.TrimEnd(' '));
				// When no conversion routines ran, PERI7 text with a dot at index 3 is reordered,
				// so '123.4567' becomes '4567123'.
				if (compressionField2.isPeri7 && !usesConversionRoutines && 8 <= text.Length && '.' == text[3])
				{
					text = text.Substring(4, 4) + text.Substring(0, 3);
				}
				// EXCRT text loses '/', '.' and ',' and then gets a point before its last
				// decimalsCount digits. With 5 decimals, '12,34567' becomes '12.34567' and blank
				// text becomes '0.00000'. A '/' adds a leading minus unless conversion routines
				// are on.
				if (compressionField2.isExcrt)
				{
					bool flag = text.Contains("/");
					text = text.Replace("/", string.Empty);
					text = text.Replace(".", string.Empty).Replace(",", string.Empty);
					if (string.IsNullOrEmpty(text.Trim()))
					{
						text = "0".PadRight(checked(compressionField2.decimalsCount + 1), '0');
					}
					if (text.Length > compressionField2.decimalsCount)
					{
						text = checked(text.Substring(0, text.Length - compressionField2.decimalsCount) + "." + text.Substring(text.Length - compressionField2.decimalsCount, compressionField2.decimalsCount));
					}
					text = text.Trim();
					if (flag && !usesConversionRoutines)
					{
						text = "-" + text;
					}
				}
				// With conversion routines on, every column is parsed as STRING rather than as its
				// DDIC type.
				AbapType abapType = (usesConversionRoutines ? AbapType.STRING : compressionField2.abapType);
				return AbapString.Parse(text, abapType);
			}
			catch (Exception innerException2)
			{
				throw new ValueAccessException(columnIndex, selectedRowIndex.Value, text, innerException2);
			}
		}

		public CompressionResult ShallowCopy()
		{
			return new CompressionResult(this);
		}

		IResultTable IResultTable.ShallowCopy()
		{
			return ShallowCopy();
		}
	}
}
