/*
 * Encodes and decodes primitive values, strings, dates and time spans at a caller-given offset in
 * a byte array, and never grows the array. The abstract ByteSerializer holds the bounds check, the
 * encodings that do not depend on byte order, and the dispatch by runtime type. ByteSerializerBE
 * and ByteSerializerLE supply the multi-byte integer and double layouts for big- and little-endian
 * order. Integer results mean bytes written or read when positive, minus the missing bytes when
 * negative, and 0 when a null or empty string or array writes nothing. Shared code such as the
 * date and prefixed-string methods calls the abstract integer methods, so it follows the
 * subclass's byte order.
 */
using System;

namespace Wellano.Common
{
    /// <summary>
    /// Byte widths used for bounds checks and offsets; the aliases give the same widths under type
    /// names.
    /// </summary>
    public static class BinaryHelpers
    {
        public const int SizeOfByte = 1;
        public const int SizeOfUint16 = 2;
        public const int SizeOfUint32 = 4;
        public const int SizeOfUint64 = 8;
        public const int SizeOfInt16 = SizeOfUint16;
        public const int SizeOfInt32 = SizeOfUint32;
        public const int SizeOfInt64 = SizeOfUint64;

        public const int SizeOfSingle = SizeOfInt32;
        public const int SizeOfDouble = SizeOfInt64;
        public const int SizeOfChar = SizeOfUint16;
        public const int SizeOfDatetime = SizeOfInt64;

        public const int SizeOfTwoBytes = SizeOfUint16;
        public const int SizeOfFourBytes = SizeOfUint32;
        public const int SizeOfEightBytes = SizeOfUint64;
        /// <summary>
        /// Width of the time-span encoding: one byte each for seconds, minutes and hours.
        /// </summary>
        public const int SizeOfThreeBytes = 3;
        /// <summary>
        /// Width of a decimal stored as its raw in-memory bytes.
        /// </summary>
        public const int SizeOfSixteenBytes = 16;
    }

    public abstract class ByteSerializer
    {
        public enum Endianness
        {
            LittleEndian,
            BigEndian
        }

        /// <summary>
        /// Any value outside the two enum members throws ArgumentException.
        /// </summary>
        public static ByteSerializer New(Endianness endianness)
        {
            switch (endianness)
            {
                case Endianness.LittleEndian:
                    return new ByteSerializerLE();
                case Endianness.BigEndian:
                    return new ByteSerializerBE();
                default:
                    throw new ArgumentException("Endianness not expected", "endianness");
            }
        }

        public abstract int Write(byte[] buffer, int offset, char value);

        public abstract int Write(byte[] buffer, int offset, double value);

        public abstract int Write(byte[] buffer, int offset, ushort value);

        public abstract int Write(byte[] buffer, int offset, short value);

        public abstract int Write(byte[] buffer, int offset, uint value);

        public abstract int Write(byte[] buffer, int offset, int value);

        public abstract int Write(byte[] buffer, int offset, ulong value);

        public abstract int Write(byte[] buffer, int offset, long value);

        /// <summary>
        /// Guards the code that copies decimal or double memory directly, whose byte layout follows
        /// the host. It throws NotSupportedException whenever BitConverter reports a big-endian
        /// CPU.
        /// </summary>
        public static void EnsureLittleEndian()
        {
            if (!BitConverter.IsLittleEndian)
            {
                throw new NotSupportedException("Not supported on big endian architectures.");
            }
        }

        /// <summary>
        /// available is the space left after the value, and a negative value is the shortfall that
        /// callers return unchanged. Example: a 10-byte buffer at offset 8 with 4 bytes required
        /// gives 10 - 12 = -2, while offset 6 gives 0 and still passes. Checked arithmetic throws
        /// OverflowException instead of wrapping.
        /// </summary>
        public bool IsBufferBigEnough(byte[] buffer, int offset, int required, out int available)
        {
            available = checked(buffer.Length - (offset + required));
            return available >= 0;
        }

        /// <summary>
        /// A single byte has no byte order, so this read sits in the base class. On a shortfall,
        /// value is 0 and the negative count is returned.
        /// </summary>
        public int Read(byte[] buffer, int offset, out byte value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfByte, out available))
            {
                value = byte.MinValue;
                return available;
            }
            value = buffer[offset];
            return BinaryHelpers.SizeOfByte;
        }

        public abstract int Read(byte[] buffer, int offset, out char value);

        public abstract int Read(byte[] buffer, int offset, out double value);

        public abstract int Read(byte[] buffer, int offset, out ushort value);

        public abstract int Read(byte[] buffer, int offset, out short value);

        public abstract int Read(byte[] buffer, int offset, out uint value);

        public abstract int Read(byte[] buffer, int offset, out int value);

        public abstract int Read(byte[] buffer, int offset, out ulong value);

        public abstract int Read(byte[] buffer, int offset, out long value);

        /// <summary>
        /// Copies length bytes into value starting at index 0; value must be large enough to hold
        /// them.
        /// </summary>
        public int Read(byte[] buffer, int offset, int length, byte[] value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, length, out available))
            {
                return available;
            }
            System.Buffer.BlockCopy(buffer, offset, value, 0, length);
            return length;
        }

        /// <summary>
        /// Reads the 16 bytes as the decimal's in-memory layout, the inverse of the decimal Write.
        /// The host check runs before the bounds check, so a big-endian host throws even when the
        /// buffer is too short.
        /// </summary>
        public unsafe int Read(byte[] buffer, int offset, out decimal value)
        {
            EnsureLittleEndian();

            const int size = BinaryHelpers.SizeOfSixteenBytes;
            int available;
            if (!IsBufferBigEnough(buffer, offset, size, out available))
            {
                value = default(decimal);
                return available;
            }
            fixed (byte* p = &buffer[offset])
            {
                value = *(decimal*)p;
            }
            return size;
        }

        /// <summary>
        /// Decodes only the 4-byte date form: day, month, then the year with its low byte first in
        /// both subclasses. ByteBufferManager recognises the 9-byte tick form; this method does
        /// not. new DateTime throws ArgumentOutOfRangeException when the bytes do not form a valid
        /// date.
        /// </summary>
        public int Read(byte[] buffer, int offset, out DateTime value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfFourBytes, out available))
            {
                value = default(DateTime);
                return available;
            }
            var day = buffer[offset];
            var month = buffer[offset + BinaryHelpers.SizeOfByte];
            // Example: bytes 0x02 and 0x01 at offsets 2 and 3 give year 0x0102 = 258.
            var year = (ushort)(buffer[offset + BinaryHelpers.SizeOfUint16] | (buffer[offset + BinaryHelpers.SizeOfUint16 + BinaryHelpers.SizeOfByte] << 8));
            value = new DateTime(year, month, day);
            return BinaryHelpers.SizeOfFourBytes;
        }

        /// <summary>
        /// Hours can exceed 23 because Write stores total hours, and new TimeSpan folds them into
        /// days. Example: bytes 4, 3, 26 give 1 day, 2 hours, 3 minutes and 4 seconds.
        /// </summary>
        public int Read(byte[] buffer, int offset, out TimeSpan value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfThreeBytes, out available))
            {
                value = TimeSpan.Zero;
                return available;
            }
            var seconds = buffer[offset];
            var minutes = buffer[offset + BinaryHelpers.SizeOfByte];
            var hours = buffer[offset + BinaryHelpers.SizeOfUint16];
            value = new TimeSpan(hours, minutes, seconds);
            // Equals SizeOfThreeBytes.
            return BinaryHelpers.SizeOfUint16 + BinaryHelpers.SizeOfByte;
        }

        /// <summary>
        /// length counts bytes, which are decoded as UTF-8. When the buffer is too short, the
        /// result is string.Empty rather than a count.
        /// </summary>
        public string ReadString(byte[] buffer, int offset, int length)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, length, out available))
            {
                return string.Empty;
            }

            var str = System.Text.Encoding.UTF8.GetString(buffer, offset, length);
            return str;
        }

        /// <summary>
        /// Reads a 4-byte int length in the subclass's byte order, then that many UTF-8 bytes
        /// straight after it, and returns 4 plus the string's byte count. Example: a prefix of 5
        /// followed by five ASCII letters returns 9. If the prefix itself does not fit, value is
        /// null and the negative shortfall is returned.
        /// </summary>
        public int ReadStringPrefixedLength(byte[] buffer, int offset, out string value)
        {
            int strbytes;
            var numBytesRead = Read(buffer, offset, out strbytes);
            if (numBytesRead < 0)
            {
                value = null;
                return numBytesRead;
            }
            // On success numBytesRead is 4, so the text starts right after the prefix.
            value = ReadString(buffer, checked(offset + BinaryHelpers.SizeOfFourBytes), strbytes);
            return checked(numBytesRead + strbytes);
        }

        /// <summary>
        /// Picks the overload by runtime type. sbyte is widened to a 2-byte short, so it must be
        /// read back as a short. Strings get no length prefix. char, float and any other type not
        /// listed throw ArgumentException.
        /// </summary>
        public int Write(byte[] buffer, int offset, object value)
        {
            switch (value)
            {
                case byte b:
                    return Write(buffer, offset, b);
                case sbyte sb:
                    return Write(buffer, offset, (short)sb);
                case short i16:
                    return Write(buffer, offset, i16);
                case ushort ui16:
                    return Write(buffer, offset, ui16);
                case int i32:
                    return Write(buffer, offset, i32);
                case uint ui32:
                    return Write(buffer, offset, ui32);
                case long i64:
                    return Write(buffer, offset, i64);
                case ulong ui64:
                    return Write(buffer, offset, ui64);
                case double d:
                    return Write(buffer, offset, d);
                case decimal dec:
                    return Write(buffer, offset, dec);
                case byte[] ba:
                    return Write(buffer, offset, ba);
                case string str:
                    return Write(buffer, offset, str);
                case DateTime dt:
                    return Write(buffer, offset, dt);
                case TimeSpan ts:
                    return Write(buffer, offset, ts);
                default:
                    throw new ArgumentException($"Type not expected {value.GetType()}", "value");
            }
        }

        /// <summary>
        /// A single byte needs no byte order.
        /// </summary>
        public int Write(byte[] buffer, int offset, byte value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfByte, out available))
            {
                return available;
            }
            buffer[offset] = value;
            return BinaryHelpers.SizeOfByte;
        }

        /// <summary>
        /// A null or empty array writes nothing and returns 0, before any bounds check.
        /// </summary>
        public int Write(byte[] buffer, int offset, byte[] values)
        {
            if (values == null || values.Length == 0)
            {
                return 0;
            }
            int available;
            if (!IsBufferBigEnough(buffer, offset, values.Length, out available))
            {
                return available;
            }
            System.Buffer.BlockCopy(values, 0, buffer, offset, values.Length);
            return values.Length;
        }

        /// <summary>
        /// Stores the decimal's 16 in-memory bytes unchanged, so the layout ignores the subclass's
        /// byte order; only little-endian hosts are accepted.
        /// </summary>
        public unsafe int Write(byte[] buffer, int offset, decimal value)
        {
            EnsureLittleEndian();

            const int size = BinaryHelpers.SizeOfSixteenBytes;
            int available;
            if (!IsBufferBigEnough(buffer, offset, size, out available))
            {
                return available;
            }
            fixed (byte* p = &buffer[offset])
            {
                decimal* point = (decimal*)p;
                *point = value;
            }
            return size;
        }

        /// <summary>
        /// Two layouts. A value with any time of day becomes a 255 marker byte plus the 8-byte tick
        /// count (9 bytes); a value at midnight becomes 4 bytes of day, month and year.
        /// </summary>
        public int Write(byte[] buffer, int offset, DateTime value)
        {
            if (TimeSpan.Zero != value.TimeOfDay)
            {
                int availableForTicks;
                // Checks the full 9 bytes up front, so neither the marker nor the ticks are
                // written when the long form does not fit.
                if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfByte + BinaryHelpers.SizeOfInt64, out availableForTicks))
                {
                    return availableForTicks;
                }
                var numBytesWritten = Write(buffer, offset, byte.MaxValue);
                // The tick count uses the subclass's long layout, the same layout the long Read in
                // ByteBufferManager decodes.
                return checked(numBytesWritten + Write(buffer, offset + numBytesWritten, value.Ticks));
            }
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfFourBytes, out available))
            {
                return available;
            }
            buffer[offset] = checked((byte)value.Day);
            buffer[offset + BinaryHelpers.SizeOfByte] = checked((byte)value.Month);
            // In both subclasses the year's high byte goes to offset + 3 and its low byte to
            // offset + 2; year 0x0102 becomes 0x02 then 0x01. DateTime years stop at 9999, so the
            // checked cast of the high byte cannot overflow.
            buffer[offset + BinaryHelpers.SizeOfUint16 + BinaryHelpers.SizeOfByte] = checked((byte)(value.Year >> 8));
            buffer[offset + BinaryHelpers.SizeOfUint16] = unchecked((byte)value.Year);
            return BinaryHelpers.SizeOfFourBytes;
        }

        /// <summary>
        /// Stores whole seconds, whole minutes and truncated total hours, one byte each, and drops
        /// fractions of a second. Example: 1 day 2 hours 3 minutes 4 seconds has TotalHours just
        /// over 26 and is written as 4, 3, 26. Negative components or 256 hours and more make a
        /// checked cast throw OverflowException.
        /// </summary>
        public int Write(byte[] buffer, int offset, TimeSpan value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfThreeBytes, out available))
            {
                return available;
            }
            buffer[offset] = checked((byte)value.Seconds);
            buffer[offset + BinaryHelpers.SizeOfByte] = checked((byte)value.Minutes);
            buffer[offset + BinaryHelpers.SizeOfUint16] = checked((byte)value.TotalHours);
            return BinaryHelpers.SizeOfUint16 + BinaryHelpers.SizeOfByte;
        }

        /// <summary>
        /// A null or empty string writes nothing and returns 0. Otherwise the space check uses the
        /// encoder's worst-case byte count for the string's length, so it can report a shortfall
        /// even when the actual bytes would fit. On success the real encoded count is returned.
        /// </summary>
        public int Write(byte[] buffer, int offset, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }
            var numBytesMax = Encoding.Utf8NoPreamble.Instance.GetMaxByteCount(value.Length);
            int available;
            if (!IsBufferBigEnough(buffer, offset, numBytesMax, out available))
            {
                return available;
            }
            var numBytesWritten = Encoding.Utf8NoPreamble.Instance.GetBytes(value, 0, value.Length, buffer, offset);
            return numBytesWritten;
        }

        /// <summary>
        /// Writes the text first at offset + 4 so its byte count is known, then stores that count
        /// as a 4-byte int in the gap in front. Example: "abc" takes 3 bytes, so the prefix is 3
        /// and the result is 7. The text's shortfall is measured from offset + 4, so growing the
        /// buffer by it also leaves room for the prefix.
        /// </summary>
        public int WriteStringLengthPrefixed(byte[] buffer, int offset, string value)
        {
            var numBytesWritten = Write(buffer, checked(offset + BinaryHelpers.SizeOfFourBytes), value);
            if (numBytesWritten < 0)
            {
                return numBytesWritten;
            }
            // For a null or empty string the count here is 0, so only a 4-byte zero prefix is
            // written.
            var written = Write(buffer, offset, numBytesWritten);
            return checked(written + numBytesWritten);
        }
    }

    /// <summary>
    /// Big-endian layout: the most significant byte goes at the lowest offset. Example: ushort
    /// 0x1234 is written as 0x12, 0x34, and short -2 as 0xFF, 0xFE.
    /// </summary>
    public sealed class ByteSerializerBE : ByteSerializer
    {
        public override int Write(byte[] buffer, int offset, char value)
        {
            return Write(buffer, offset, (ushort)value);
        }

        /// <summary>
        /// Reinterprets the double's 64 bits as a long and writes them big-endian; the host check
        /// runs first, so big-endian CPUs throw.
        /// </summary>
        public override unsafe int Write(byte[] buffer, int offset, double value)
        {
            EnsureLittleEndian();
            var @int = *(long*)&value;
            return Write(buffer, offset, (ulong)@int);
        }

        public override int Write(byte[] buffer, int offset, ushort value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfTwoBytes, out available))
            {
                return available;
            }
            unchecked
            {
                buffer[offset + BinaryHelpers.SizeOfByte] = (byte)value;
                // Shift amounts are written as multiples of SizeOfByte, so 8 * 1 is a shift of 8
                // bits.
                buffer[offset] = (byte)(value >> 8 * BinaryHelpers.SizeOfByte);
            }
            return BinaryHelpers.SizeOfTwoBytes;
        }

        public override int Write(byte[] buffer, int offset, short value)
        {
            return Write(buffer, offset, (ushort)value);
        }

        public override int Write(byte[] buffer, int offset, uint value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfFourBytes, out available))
            {
                return available;
            }
            unchecked
            {
                buffer[offset + BinaryHelpers.SizeOfUint16 + BinaryHelpers.SizeOfByte] = (byte)value;
                buffer[offset + BinaryHelpers.SizeOfUint16] = (byte)(value >> 8 * BinaryHelpers.SizeOfByte);
                buffer[offset + BinaryHelpers.SizeOfByte] = (byte)(value >> 16 * BinaryHelpers.SizeOfByte);
                buffer[offset] = (byte)(value >> 24 * BinaryHelpers.SizeOfByte);
            }
            return BinaryHelpers.SizeOfFourBytes;
        }

        public override int Write(byte[] buffer, int offset, int value)
        {
            return Write(buffer, offset, (uint)value);
        }

        public override int Write(byte[] buffer, int offset, ulong value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfEightBytes, out available))
            {
                return available;
            }
            unchecked
            {
                buffer[offset + 7 * BinaryHelpers.SizeOfByte] = (byte)value;
                buffer[offset + 6 * BinaryHelpers.SizeOfByte] = (byte)(value >> 8 * BinaryHelpers.SizeOfByte);
                buffer[offset + 5 * BinaryHelpers.SizeOfByte] = (byte)(value >> 16 * BinaryHelpers.SizeOfByte);
                buffer[offset + 4 * BinaryHelpers.SizeOfByte] = (byte)(value >> 24 * BinaryHelpers.SizeOfByte);
                buffer[offset + 3 * BinaryHelpers.SizeOfByte] = (byte)(value >> 32 * BinaryHelpers.SizeOfByte);
                buffer[offset + 2 * BinaryHelpers.SizeOfByte] = (byte)(value >> 40 * BinaryHelpers.SizeOfByte);
                buffer[offset + BinaryHelpers.SizeOfByte] = (byte)(value >> 48 * BinaryHelpers.SizeOfByte);
                buffer[offset] = (byte)(value >> 56 * BinaryHelpers.SizeOfByte);
            }
            return BinaryHelpers.SizeOfEightBytes;
        }

        public override int Write(byte[] buffer, int offset, long value)
        {
            return Write(buffer, offset, (ulong)value);
        }

        /// <summary>
        /// Treats the first byte as the most significant; the 4- and 2-byte reads in this class use
        /// the same order.
        /// </summary>
        public override int Read(byte[] buffer, int offset, out ulong value)
        {
            const int size = BinaryHelpers.SizeOfUint64;
            int numBytesAvailableFromOffset;
            if (!IsBufferBigEnough(buffer, offset, size, out numBytesAvailableFromOffset))
            {
                value = 0;
                return numBytesAvailableFromOffset;
            }
            unchecked
            {
                value = (ulong)buffer[offset] << 56
                | (ulong)buffer[offset + BinaryHelpers.SizeOfByte] << 48
                | (ulong)buffer[offset + 2 * BinaryHelpers.SizeOfByte] << 40
                | (ulong)buffer[offset + 3 * BinaryHelpers.SizeOfByte] << 32
                | (ulong)buffer[offset + 4 * BinaryHelpers.SizeOfByte] << 24
                | (ulong)buffer[offset + 5 * BinaryHelpers.SizeOfByte] << 16
                | (ulong)buffer[offset + 6 * BinaryHelpers.SizeOfByte] << 8
                | buffer[offset + 7 * BinaryHelpers.SizeOfByte];
            }
            return size;
        }

        /// <summary>
        /// Signed reads reuse the unsigned read and reinterpret the bits, so 0xFF, 0xFE reads back
        /// as short -2. On a shortfall, value is 0 and the negative count passes through.
        /// </summary>
        public override int Read(byte[] buffer, int offset, out long value)
        {
            ulong @long;
            var numBytesRead = Read(buffer, offset, out @long);
            if (numBytesRead < 0)
            {
                value = 0;
                return numBytesRead;
            }
            value = (long)@long;
            return numBytesRead;
        }

        public override int Read(byte[] buffer, int offset, out uint value)
        {
            const int size = BinaryHelpers.SizeOfUint32;
            int numBytesAvailableFromOffset;
            if (!IsBufferBigEnough(buffer, offset, size, out numBytesAvailableFromOffset))
            {
                value = 0;
                return numBytesAvailableFromOffset;
            }
            unchecked
            {
                value = (uint)buffer[offset] << 24
                | (uint)buffer[offset + BinaryHelpers.SizeOfByte] << 16
                | (uint)buffer[offset + BinaryHelpers.SizeOfUint16] << 8
                | buffer[offset + BinaryHelpers.SizeOfUint16 + BinaryHelpers.SizeOfByte];
            }
            return size;
        }

        public override int Read(byte[] buffer, int offset, out int value)
        {
            uint @uint;
            var numBytesRead = Read(buffer, offset, out @uint);
            if (numBytesRead < 0)
            {
                value = 0;
                return numBytesRead;
            }
            value = (int)@uint;
            return numBytesRead;
        }

        public override int Read(byte[] buffer, int offset, out ushort value)
        {
            const int size = BinaryHelpers.SizeOfUint16;
            int numBytesAvailableFromOffset;
            if (!IsBufferBigEnough(buffer, offset, size, out numBytesAvailableFromOffset))
            {
                value = 0;
                return numBytesAvailableFromOffset;
            }
            unchecked
            {
                var @uint = (uint)buffer[offset] << 8 | buffer[offset + BinaryHelpers.SizeOfByte];
                value = (ushort)@uint;
            }
            return size;
        }

        public override int Read(byte[] buffer, int offset, out short value)
        {
            ushort @short;
            var numBytesRead = Read(buffer, offset, out @short);
            if (numBytesRead < 0)
            {
                value = 0;
                return numBytesRead;
            }
            value = (short)@short;
            return numBytesRead;
        }

        /// <summary>
        /// The bounds check here lets value be set to 0.0 on a shortfall; otherwise the 64 bits
        /// read as a ulong are reinterpreted as a double, mirroring the write.
        /// </summary>
        public override unsafe int Read(byte[] buffer, int offset, out double value)
        {
            EnsureLittleEndian();

            const int size = BinaryHelpers.SizeOfDouble;
            int numBytesAvailableFromOffset;
            if (!IsBufferBigEnough(buffer, offset, size, out numBytesAvailableFromOffset))
            {
                value = 0.0;
                return numBytesAvailableFromOffset;
            }
            ulong @long;
            var numBytesRead = Read(buffer, offset, out @long);
            value = *((double*)&@long);
            return numBytesRead;
        }

        /// <summary>
        /// A char travels as its 16-bit UTF-16 code unit.
        /// </summary>
        public override int Read(byte[] buffer, int offset, out char value)
        {
            ushort @ushort;
            var numBytesRead = Read(buffer, offset, out @ushort);
            if (numBytesRead < 0)
            {
                value = '\0';
                return numBytesRead;
            }
            value = (char)@ushort;
            return numBytesRead;
        }
    }

    /// <summary>
    /// Little-endian layout: the least significant byte goes at the lowest offset. Example: ushort
    /// 0x1234 is written as 0x34, 0x12, and int 1 as 0x01, 0x00, 0x00, 0x00.
    /// </summary>
    public sealed class ByteSerializerLE : ByteSerializer
    {
        public override int Write(byte[] buffer, int offset, char value)
        {
            return Write(buffer, offset, (ushort)value);
        }

        /// <summary>
        /// Copies the double's 8 in-memory bytes directly; these are in little-endian order because
        /// the host check has passed.
        /// </summary>
        public override unsafe int Write(byte[] buffer, int offset, double value)
        {
            EnsureLittleEndian();
            const int size = BinaryHelpers.SizeOfDouble;
            int available;
            if (!IsBufferBigEnough(buffer, offset, size, out available))
            {
                return available;
            }
            fixed (byte* p = &buffer[offset])
            {
                double* point = (double*)p;
                *point = value;
            }
            return size;
        }

        public override int Write(byte[] buffer, int offset, ushort value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfTwoBytes, out available))
            {
                return available;
            }
            unchecked
            {
                buffer[offset] = (byte)value;
                buffer[offset + BinaryHelpers.SizeOfByte] = (byte)(value >> 8 * BinaryHelpers.SizeOfByte);
            }
            return BinaryHelpers.SizeOfTwoBytes;
        }

        public override int Write(byte[] buffer, int offset, short value)
        {
            return Write(buffer, offset, (ushort)value);
        }

        public override int Write(byte[] buffer, int offset, uint value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfFourBytes, out available))
            {
                return available;
            }
            unchecked
            {
                buffer[offset] = (byte)value;
                buffer[offset + BinaryHelpers.SizeOfByte] = (byte)(value >> 8 * BinaryHelpers.SizeOfByte);
                buffer[offset + BinaryHelpers.SizeOfUint16] = (byte)(value >> 16 * BinaryHelpers.SizeOfByte);
                buffer[offset + BinaryHelpers.SizeOfUint16 + BinaryHelpers.SizeOfByte] = (byte)(value >> 24 * BinaryHelpers.SizeOfByte);
            }
            return BinaryHelpers.SizeOfFourBytes;
        }

        public override int Write(byte[] buffer, int offset, int value)
        {
            return Write(buffer, offset, (uint)value);
        }

        public override int Write(byte[] buffer, int offset, ulong value)
        {
            int available;
            if (!IsBufferBigEnough(buffer, offset, BinaryHelpers.SizeOfEightBytes, out available))
            {
                return available;
            }
            unchecked
            {
                buffer[offset] = (byte)value;
                buffer[offset + BinaryHelpers.SizeOfByte] = (byte)(value >> 8 * BinaryHelpers.SizeOfByte);
                buffer[offset + 2 * BinaryHelpers.SizeOfByte] = (byte)(value >> 16 * BinaryHelpers.SizeOfByte);
                buffer[offset + 3 * BinaryHelpers.SizeOfByte] = (byte)(value >> 24 * BinaryHelpers.SizeOfByte);
                buffer[offset + 4 * BinaryHelpers.SizeOfByte] = (byte)(value >> 32 * BinaryHelpers.SizeOfByte);
                buffer[offset + 5 * BinaryHelpers.SizeOfByte] = (byte)(value >> 40 * BinaryHelpers.SizeOfByte);
                buffer[offset + 6 * BinaryHelpers.SizeOfByte] = (byte)(value >> 48 * BinaryHelpers.SizeOfByte);
                buffer[offset + 7 * BinaryHelpers.SizeOfByte] = (byte)(value >> 56 * BinaryHelpers.SizeOfByte);
            }
            return BinaryHelpers.SizeOfEightBytes;
        }

        public override int Write(byte[] buffer, int offset, long value)
        {
            return Write(buffer, offset, (ulong)value);
        }

        public override int Read(byte[] buffer, int offset, out ulong value)
        {
            const int size = BinaryHelpers.SizeOfUint64;
            int numBytesAvailableFromOffset;
            if (!IsBufferBigEnough(buffer, offset, size, out numBytesAvailableFromOffset))
            {
                value = 0;
                return numBytesAvailableFromOffset;
            }
            unchecked
            {
                // Inverse of the ulong write: byte i supplies bits 8*i upward.
                value = (ulong)buffer[offset]
                | (ulong)buffer[offset + BinaryHelpers.SizeOfByte] << 8
                | (ulong)buffer[offset + 2 * BinaryHelpers.SizeOfByte] << 16
                | (ulong)buffer[offset + 3 * BinaryHelpers.SizeOfByte] << 24
                | (ulong)buffer[offset + 4 * BinaryHelpers.SizeOfByte] << 32
                | (ulong)buffer[offset + 5 * BinaryHelpers.SizeOfByte] << 40
                | (ulong)buffer[offset + 6 * BinaryHelpers.SizeOfByte] << 48
                | (ulong)buffer[offset + 7 * BinaryHelpers.SizeOfByte] << 56;
            }
            return size;
        }

        public override int Read(byte[] buffer, int offset, out long value)
        {
            ulong @long;
            var numBytesRead = Read(buffer, offset, out @long);
            if (numBytesRead < 0)
            {
                value = 0;
                return numBytesRead;
            }
            value = (long)@long;
            return numBytesRead;
        }

        public override int Read(byte[] buffer, int offset, out uint value)
        {
            const int size = BinaryHelpers.SizeOfUint32;
            int numBytesAvailableFromOffset;
            if (!IsBufferBigEnough(buffer, offset, size, out numBytesAvailableFromOffset))
            {
                value = 0;
                return numBytesAvailableFromOffset;
            }
            unchecked
            {
                value = (uint)buffer[offset]
                | (uint)buffer[offset + BinaryHelpers.SizeOfByte] << 8
                | (uint)buffer[offset + BinaryHelpers.SizeOfUint16] << 16
                | (uint)buffer[offset + BinaryHelpers.SizeOfUint16 + BinaryHelpers.SizeOfByte] << 24;
            }
            return size;
        }

        public override int Read(byte[] buffer, int offset, out int value)
        {
            uint @uint;
            var numBytesRead = Read(buffer, offset, out @uint);
            if (numBytesRead < 0)
            {
                value = 0;
                return numBytesRead;
            }
            value = (int)@uint;
            return numBytesRead;
        }

        public override int Read(byte[] buffer, int offset, out ushort value)
        {
            const int size = BinaryHelpers.SizeOfUint16;
            int numBytesAvailableFromOffset;
            if (!IsBufferBigEnough(buffer, offset, size, out numBytesAvailableFromOffset))
            {
                value = 0;
                return numBytesAvailableFromOffset;
            }
            unchecked
            {
                uint @uint = buffer[offset] | (uint)buffer[offset + BinaryHelpers.SizeOfByte] << 8;
                value = (ushort)@uint;
            }
            return size;
        }

        public override int Read(byte[] buffer, int offset, out short value)
        {
            ushort @short;
            var numBytesRead = Read(buffer, offset, out @short);
            if (numBytesRead < 0)
            {
                value = 0;
                return numBytesRead;
            }
            value = (short)@short;
            return numBytesRead;
        }

        /// <summary>
        /// Reads the 8 bytes straight from memory, the inverse of the double write, and only on
        /// little-endian hosts.
        /// </summary>
        public override unsafe int Read(byte[] buffer, int offset, out double value)
        {
            EnsureLittleEndian();

            const int size = BinaryHelpers.SizeOfDouble;
            int numBytesAvailableFromOffset;
            if (!IsBufferBigEnough(buffer, offset, size, out numBytesAvailableFromOffset))
            {
                value = 0.0;
                return numBytesAvailableFromOffset;
            }
            fixed (byte* p = &buffer[offset])
            {
                double* point = (double*)p;
                value = *point;
            }
            return size;
        }

        public override int Read(byte[] buffer, int offset, out char value)
        {
            ushort @ushort;
            var numBytesRead = Read(buffer, offset, out @ushort);
            if (numBytesRead < 0)
            {
                value = '\0';
                return numBytesRead;
            }
            value = (char)@ushort;
            return numBytesRead;
        }
    }
}
