/*
 * Builds the unmanaged buffers a classic RFC call passes, then reads the results back into managed
 * objects. Parameters and Tables turn the managed collections into RFC_PARAMETER and RFC_TABLE
 * arrays and record every buffer and internal table handle they create. After the call,
 * ReadParameters and ReadTables decode those same arrays, matching entries to collection items by
 * index, so they need the arrays built from the same collections. Encode and Decode convert single
 * values by RFC type, and all unmanaged memory stays valid until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace ERPConnect.Classic
{
    /// <summary>
    /// The unmanaged side of one classic call: parameter buffers and internal tables built from
    /// the managed parameters, and read back into them. Dispose frees all of it.
    /// </summary>
    internal sealed unsafe class ClassicCall : IDisposable
    {
        /// <summary>
        /// Converts character fields in both directions, so Encode and Decode agree on byte widths.
        /// </summary>
        private readonly Encoding encoding;
        /// <summary>
        /// Holds every block from Allocate; Dispose frees them with FreeHGlobal.
        /// </summary>
        private readonly List<IntPtr> memory = new();
        /// <summary>
        /// Holds the internal table handles from ItCreate; Dispose deletes them before it frees the
        /// memory blocks.
        /// </summary>
        private readonly List<IntPtr> itabs = new();

        internal ClassicCall(Encoding encoding)
        {
            this.encoding = encoding;
        }

        /// <summary>
        /// One entry per parameter plus the closing empty entry. With send set the buffers hold
        /// the values, else they are zeroed to receive them.
        /// </summary>
        internal RFC_PARAMETER[] Parameters(RFCParameterCollection parameters, bool send)
        {
            // The extra element stays default with a zero name pointer, and that entry ends the
            // list.
            var result = new RFC_PARAMETER[parameters.Count + 1];
            for (int i = 0; i < parameters.Count; i++)
            {
                var parameter = parameters[i];
                bool isStructure = parameter.ParamValue is RFCStructure;
                // Tables travel only through Tables, so a table value here is rejected.
                if (parameter.ParamValue is RFCTable)
                {
                    throw new ERPException(string.Format(Messages.Type_0_notsupportedinthiscontext, parameter.Type));
                }

                // A structure's buffer is sized by its column layout, and a scalar's by the
                // parameter length.
                int length = isStructure ? parameter.Columns!.RowLength : parameter.Length;
                var buffer = Allocate(length);
                if (send)
                {
                    var bytes = new Span<byte>((void*)buffer, length);
                    if (parameter.ParamValue is RFCStructure structure)
                    {
                        EncodeRow(structure, bytes);
                    }
                    else
                    {
                        Encode(parameter.Type, parameter.Decimals, parameter.ParamValue, bytes);
                    }
                }

                // A structure goes over as one CHAR field as wide as its row, and its columns are
                // laid out inside by EncodeRow.
                result[i] = new RFC_PARAMETER
                {
                    name = Name(parameter.Name, out uint nameLength),
                    nlen = nameLength,
                    type = isStructure ? (uint)RFCTYPE.CHAR : (uint)parameter.Type,
                    leng = (uint)length,
                    addr = buffer,
                };
            }

            return result;
        }

        internal void ReadParameters(RFCParameterCollection parameters, RFC_PARAMETER[] entries)
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                var parameter = parameters[i];
                // Views exactly leng bytes at the entry's address. A structure is filled in place,
                // while a scalar's value object is replaced.
                var bytes = new ReadOnlySpan<byte>((void*)entries[i].addr, (int)entries[i].leng);
                if (parameter.ParamValue is RFCStructure structure)
                {
                    DecodeRow(structure, bytes);
                }
                else
                {
                    parameter.ParamValue = Decode(parameter.Type, parameter.Decimals, bytes);
                }
            }
        }

        /// <summary>
        /// One internal table per table, filled with its rows when send is set.
        /// </summary>
        internal RFC_TABLE[] Tables(RFCTableCollection tables, bool send)
        {
            // As in Parameters, the default last entry with a zero name ends the list.
            var result = new RFC_TABLE[tables.Count + 1];
            for (int i = 0; i < tables.Count; i++)
            {
                var table = tables[i];
                int rowLength = table.Columns.RowLength;
                var name = Name(table.Name, out uint nameLength);
                var itab = NativeMethods.ItCreate((byte*)name, (uint)rowLength, 0, 0);
                if (itab == IntPtr.Zero)
                {
                    throw new ERPException(Messages.Couldnotcreatenewinternaltable);
                }

                // The handle is recorded before any row is encoded, so Dispose still deletes it if
                // encoding a row throws.
                itabs.Add(itab);
                if (send)
                {
                    // One row array is reused for every row; EncodeRow clears it first, so bytes
                    // from the previous row cannot remain.
                    var row = new byte[rowLength];
                    foreach (var structure in table.Rows)
                    {
                        EncodeRow(structure, row);
                        fixed (byte* source = row)
                        {
                            NativeMethods.ItAppendRow(itab, source, (uint)rowLength);
                        }
                    }
                }

                result[i] = new RFC_TABLE { name = name, nlen = nameLength, type = (uint)RFCTYPE.CHAR, leng = (uint)rowLength, ithandle = itab };
            }

            return result;
        }

        internal void ReadTables(RFCTableCollection tables, RFC_TABLE[] entries)
        {
            for (int i = 0; i < tables.Count; i++)
            {
                var table = tables[i];
                // Cleared first so the returned rows replace the sent rows instead of following
                // them.
                table.Clear();
                uint rowLength = entries[i].leng;
                uint count = NativeMethods.ItFill(entries[i].ithandle);
                var row = new byte[rowLength];
                // Rows are numbered from 1 through the count ItFill reports.
                for (uint line = 1; line <= count; line++)
                {
                    fixed (byte* target = row)
                    {
                        // A zero result from ItCopyRow stops the read and names the line that
                        // failed.
                        if (NativeMethods.ItCopyRow(entries[i].ithandle, line, target, rowLength) == 0)
                        {
                            throw new ERPException(string.Format(Messages.ItGetLinereturned0, line));
                        }
                    }

                    // Each row is decoded into a fresh row added to the table.
                    DecodeRow(table.AddRow(), row);
                }
            }
        }

        private void EncodeRow(RFCStructure structure, Span<byte> row)
        {
            // Zeroing first leaves zero bytes in any gaps between column slices.
            row.Fill(0);
            for (int i = 0; i < structure.Columns.Count; i++)
            {
                var column = structure.Columns[i];
                // Each column is written only into its own slice at its offset and length.
                Encode(column.Type, column.Decimals, structure[i], row.Slice(column.Offset, column.Length));
            }
        }

        private void DecodeRow(RFCStructure structure, ReadOnlySpan<byte> row)
        {
            for (int i = 0; i < structure.Columns.Count; i++)
            {
                var column = structure.Columns[i];
                structure[i] = Decode(column.Type, column.Decimals, row.Slice(column.Offset, column.Length));
            }
        }

        private void Encode(RFCTYPE type, int decimals, object value, Span<byte> target)
        {
            switch (type)
            {
                case RFCTYPE.CHAR:
                case RFCTYPE.NUM:
                case RFCTYPE.DATE:
                case RFCTYPE.TIME:
                    // Character fields are blank-padded: the blank's bytes repeat as many whole
                    // times as fit, then the text is copied over the start and cut at the field
                    // length. With a single-byte encoding, "AB" in a 5-byte field becomes "AB"
                    // plus three blanks.
                    var blank = encoding.GetBytes(" ");
                    for (int i = 0; i + blank.Length <= target.Length; i += blank.Length)
                    {
                        blank.CopyTo(target.Slice(i));
                    }

                    var text = encoding.GetBytes((string)value);
                    text.AsSpan(0, Math.Min(text.Length, target.Length)).CopyTo(target);
                    break;
                // Numbers are written in machine byte order. TryWriteBytes writes nothing and
                // returns false when the slice is shorter than the type.
                case RFCTYPE.INT: BitConverter.TryWriteBytes(target, (int)value); break;
                // The value must be a boxed byte; unboxing any other numeric type throws
                // InvalidCastException.
                case RFCTYPE.INT1: target[0] = (byte)value; break;
                case RFCTYPE.INT2: BitConverter.TryWriteBytes(target, (short)value); break;
                case RFCTYPE.INT8: BitConverter.TryWriteBytes(target, (long)value); break;
                case RFCTYPE.FLOAT: BitConverter.TryWriteBytes(target, (double)value); break;
                // The array is cut at the field length, and a shorter array leaves the remaining
                // bytes as they were.
                case RFCTYPE.BYTE:
                    var bytes = (byte[])value;
                    bytes.AsSpan(0, Math.Min(bytes.Length, target.Length)).CopyTo(target);
                    break;
                // Packed numbers arrive as text and are built by Pack.
                case RFCTYPE.BCD: Pack((string)value, decimals, target); break;
                default: throw new ERPException(string.Format(Messages.Type_0_notsupportedinthiscontext, type));
            }
        }

        private object Decode(RFCTYPE type, int decimals, ReadOnlySpan<byte> source)
        {
            // Character fields keep their trailing blanks, and only trailing NUL characters are
            // trimmed. Packed numbers come back as invariant text, the same form Encode takes.
            return type switch
            {
                RFCTYPE.CHAR or RFCTYPE.NUM or RFCTYPE.DATE or RFCTYPE.TIME => encoding.GetString(source).TrimEnd('\0'),
                RFCTYPE.INT => BitConverter.ToInt32(source),
                RFCTYPE.INT1 => source[0],
                RFCTYPE.INT2 => BitConverter.ToInt16(source),
                RFCTYPE.INT8 => BitConverter.ToInt64(source),
                RFCTYPE.FLOAT => BitConverter.ToDouble(source),
                RFCTYPE.BYTE => source.ToArray(),
                RFCTYPE.BCD => AbapPackedNumber.ToDecimal(new ArraySegment<byte>(source.ToArray()), decimals).ToString(CultureInfo.InvariantCulture),
                _ => throw new ERPException(string.Format(Messages.Type_0_notsupportedinthiscontext, type)),
            };
        }

        /// <summary>
        /// Writes a number as packed decimal: two digits a byte, the sign (C or D) in the last half
        /// byte.
        /// </summary>
        private static void Pack(string value, int decimals, Span<byte> target)
        {
            // Null, empty or blank text packs as zero.
            decimal number = string.IsNullOrWhiteSpace(value) ? 0m : AbapPackedNumber.ToDecimal(in value);
            // Scales by ten to the power of decimals and rounds to a whole number, with midpoints
            // going to the even digit. Example: "-12.3" with 2 decimals gives the digits "1230".
            var digits = decimal.Round(Math.Abs(number) * (decimal)Math.Pow(10, decimals), 0)
                .ToString("0", CultureInfo.InvariantCulture);
            // Each byte holds two digits, less one half byte for the sign. A 3-byte field
            // therefore holds 5 digits.
            int places = target.Length * 2 - 1;
            // Too many digits throw instead of being cut. Otherwise "1230" pads to "01230D" in the
            // 3-byte example, giving the bytes 01, 23 and 0D.
            if (digits.Length > places)
            {
                throw new ERPException(string.Format(Messages.Unabletoconvertvalue_0_todecimal, value));
            }

            digits = digits.PadLeft(places, '0') + (number < 0 ? "D" : "C");
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = Convert.ToByte(digits.Substring(2 * i, 2), 16);
            }
        }

        private IntPtr Name(string name, out uint length)
        {
            // Any character outside ASCII becomes '?'.
            var bytes = Encoding.ASCII.GetBytes(name);
            length = (uint)bytes.Length;
            // The extra byte, zeroed by Allocate, ends the name with a NUL; the returned length
            // does not count it.
            var pointer = Allocate(bytes.Length + 1);
            Marshal.Copy(bytes, 0, pointer, bytes.Length);
            return pointer;
        }

        private IntPtr Allocate(int length)
        {
            // At least one byte is taken, so a zero-length field still gets a valid pointer, and
            // each block is zeroed.
            var pointer = Marshal.AllocHGlobal(Math.Max(1, length));
            new Span<byte>((void*)pointer, Math.Max(1, length)).Clear();
            memory.Add(pointer);
            return pointer;
        }

        public void Dispose()
        {
            // Internal tables are deleted first, then every buffer is freed.
            foreach (var itab in itabs)
            {
                NativeMethods.ItDelete(itab);
            }

            foreach (var pointer in memory)
            {
                Marshal.FreeHGlobal(pointer);
            }

            // Emptying both lists makes a second Dispose do nothing.
            itabs.Clear();
            memory.Clear();
        }
    }
}
