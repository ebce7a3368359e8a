/*
 * Builds a binary message in a growable byte array and reads values back from it. Each Write
 * passes the array and the current WriteOffset to the ByteSerializer chosen for the requested byte
 * order. A positive result advances WriteOffset; a negative one is the number of missing bytes, so
 * the array grows by exactly that amount and the write is retried. Reads take an explicit offset,
 * check that the range ends within the bytes written so far, and let the same serializer decode
 * them. WriteOffset is the one piece of state both sides share, and Clear only rewinds it.
 */
using System;

namespace Wellano.Common
{
    public sealed class ByteBufferManager
    {
        /// <summary>
        /// Upper limit of 256 MiB (268,435,456 bytes), enforced at construction and on every
        /// growth.
        /// </summary>
        private const int MaxBufferSize = 256 * 1024 * 1024;

        /// <summary>
        /// Chosen once in the constructor and used for every write and read of this instance, so
        /// bytes written here must be read back with the same byte order.
        /// </summary>
        private readonly ByteSerializer byteSerializer;

        /// <summary>
        /// Number of bytes written from index 0; it marks both the end of the readable region and
        /// the place where the next write starts.
        /// </summary>
        public int WriteOffset { get; private set; }

        /// <summary>
        /// A growth replaces this with a larger array, so a reference taken earlier still points at
        /// the old one.
        /// </summary>
        internal byte[] Buffer { get; private set; }

        public ByteBufferManager(int bufferSize)
            : this(bufferSize, ByteSerializer.Endianness.LittleEndian)
        {
        }

        public ByteBufferManager(int bufferSize, ByteSerializer.Endianness endianness)
        {
            if (bufferSize > MaxBufferSize)
            {
                throw new ArgumentOutOfRangeException("The buffer cannot big bigger than 256MB");
            }
            Buffer = new byte[bufferSize];
            // Same mapping as ByteSerializer.New; any value other than the two enum members
            // throws.
            switch (endianness)
            {
                case ByteSerializer.Endianness.LittleEndian:
                    byteSerializer = new ByteSerializerLE();
                    break;
                case ByteSerializer.Endianness.BigEndian:
                    byteSerializer = new ByteSerializerBE();
                    break;
                default:
                    throw new ArgumentException("Endianness not expected", "endianness");
            }
        }

        /// <summary>
        /// Wraps the written bytes without copying them. The segment therefore shows later changes
        /// to the array, and it stays on the old array if a later write grows the buffer. Example:
        /// after writing an int and a byte, the segment covers indices 0 to 4 (count 5).
        /// </summary>
        public ArraySegment<byte> AsSlice()
        {
            return new ArraySegment<byte>(Buffer, 0, WriteOffset);
        }

        /// <summary>
        /// Only rewinds WriteOffset. The old bytes stay in the array but can no longer be read,
        /// because reads are checked against WriteOffset; the next writes overwrite them.
        /// </summary>
        public void Clear()
        {
            WriteOffset = 0;
        }

        /// <summary>
        /// Copies the whole old array, including any bytes past WriteOffset, and leaves WriteOffset
        /// unchanged. A size that does not grow the buffer, or that exceeds the limit, throws
        /// ArgumentOutOfRangeException. That is also how a write that cannot fit under 256 MiB
        /// ends.
        /// </summary>
        public void IncreaseBuffer(int newSize)
        {
            if (newSize <= Buffer.Length || newSize > MaxBufferSize)
            {
                throw new ArgumentOutOfRangeException("newSize", newSize,
                    "The new buffer size must be greater than the current one and cannot exceed 256MB");
            }
            var temp = new byte[newSize];
            System.Buffer.BlockCopy(Buffer, 0, temp, 0, Buffer.Length);
            Buffer = temp;
        }

        private void CheckReadingOffsetBoundaries(int readingOffset, int length)
        {
            // Only the end of the range is compared with WriteOffset. Checked arithmetic turns an
            // int overflow of offset plus length into an OverflowException. Example: with
            // WriteOffset 6, reading 4 bytes at offset 4 needs 8 > 6 and throws.
            if (checked(readingOffset + length) > WriteOffset)
            {
                throw new ArgumentOutOfRangeException("readingOffset",
                    "Reading offset is out of boundaries, no data has been written in this range");
            }
        }

        #region Writes

        /// <summary>
        /// Dispatches on the runtime type through ByteSerializer.Write(object), where unsupported
        /// types throw ArgumentException. Strings written through this overload carry no length
        /// prefix.
        /// </summary>
        public void Write(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // Example: a 10-byte array with WriteOffset 8 gets an int that needs 4 bytes. The
            // serializer returns -2, the array grows to 12, and the recursive call writes at 8 and
            // moves WriteOffset to 12.
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            // The new size is exactly the current length plus the shortfall, so the retry has the
            // room the serializer asked for.
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        /// <summary>
        /// Each typed overload below repeats the grow-and-retry steps of the object overload; they
        /// differ only in the serializer overload chosen at compile time.
        /// </summary>
        public void Write(byte value)
        {
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        public void Write(ushort value)
        {
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        public void Write(short value)
        {
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        public void Write(uint value)
        {
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        public void Write(int value)
        {
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        public void Write(ulong value)
        {
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        public void Write(long value)
        {
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        public void Write(double value)
        {
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        /// <summary>
        /// Raw bytes are copied with no length, so a reader must already know the count to use the
        /// length-taking Read.
        /// </summary>
        public void Write(byte[] value)
        {
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        /// <summary>
        /// With prependLengthInBytes false, a null or empty string writes nothing and returns
        /// early. With it true, the UTF-8 bytes follow a 4-byte length in the serializer's byte
        /// order, and a null or empty string still writes a zero prefix. Growth is sized by the
        /// encoder's worst-case byte count, so the array may end up larger than the text needs.
        /// </summary>
        public void Write(string value, bool prependLengthInBytes)
        {
            if (string.IsNullOrEmpty(value)
                && !prependLengthInBytes)
            {
                return;
            }
            var bytesWritten = prependLengthInBytes
                ? byteSerializer.WriteStringLengthPrefixed(Buffer, WriteOffset, value)
                : byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value, prependLengthInBytes);
        }

        /// <summary>
        /// A date with no time of day takes 4 bytes; any other value takes 9 bytes (a 255 marker
        /// byte plus the 8-byte tick count).
        /// </summary>
        public void Write(DateTime value)
        {
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        /// <summary>
        /// Stored as the decimal's 16 raw in-memory bytes whatever byte order was chosen; the
        /// serializer throws NotSupportedException on a big-endian host.
        /// </summary>
        public void Write(decimal value)
        {
            var bytesWritten = byteSerializer.Write(Buffer, WriteOffset, value);
            if (bytesWritten > 0)
            {
                WriteOffset = checked(WriteOffset + bytesWritten);
                return;
            }
            IncreaseBuffer(checked(Buffer.Length + Math.Abs(bytesWritten)));
            Write(value);
        }

        #endregion Writes

        #region Reads

        /// <summary>
        /// Every Read checks its range against WriteOffset and then decodes at the given offset.
        /// The manager keeps no read position, so callers advance their own offset by bytesRead.
        /// </summary>
        public void Read(int offset, out byte value, out int bytesRead)
        {
            CheckReadingOffsetBoundaries(offset, BinaryHelpers.SizeOfByte);
            bytesRead = byteSerializer.Read(Buffer, offset, out value);
        }

        public void Read(int offset, out ushort value, out int bytesRead)
        {
            CheckReadingOffsetBoundaries(offset, BinaryHelpers.SizeOfUint16);
            bytesRead = byteSerializer.Read(Buffer, offset, out value);
        }

        public void Read(int offset, out short value, out int bytesRead)
        {
            CheckReadingOffsetBoundaries(offset, BinaryHelpers.SizeOfInt16);
            bytesRead = byteSerializer.Read(Buffer, offset, out value);
        }

        public void Read(int offset, out uint value, out int bytesRead)
        {
            CheckReadingOffsetBoundaries(offset, BinaryHelpers.SizeOfUint32);
            bytesRead = byteSerializer.Read(Buffer, offset, out value);
        }

        public void Read(int offset, out int value, out int bytesRead)
        {
            CheckReadingOffsetBoundaries(offset, BinaryHelpers.SizeOfInt32);
            bytesRead = byteSerializer.Read(Buffer, offset, out value);
        }

        public void Read(int offset, out ulong value, out int bytesRead)
        {
            CheckReadingOffsetBoundaries(offset, BinaryHelpers.SizeOfUint64);
            bytesRead = byteSerializer.Read(Buffer, offset, out value);
        }

        public void Read(int offset, out long value, out int bytesRead)
        {
            CheckReadingOffsetBoundaries(offset, BinaryHelpers.SizeOfInt64);
            bytesRead = byteSerializer.Read(Buffer, offset, out value);
        }

        public void Read(int offset, out double value, out int bytesRead)
        {
            CheckReadingOffsetBoundaries(offset, BinaryHelpers.SizeOfDouble);
            bytesRead = byteSerializer.Read(Buffer, offset, out value);
        }

        /// <summary>
        /// value must already hold at least length bytes; they are copied into it starting at index
        /// 0.
        /// </summary>
        public void Read(int offset, int length, byte[] value, out int bytesRead)
        {
            CheckReadingOffsetBoundaries(offset, length);
            bytesRead = byteSerializer.Read(Buffer, offset, length, value);
        }

        /// <summary>
        /// The string's length is known only after the prefix is decoded, so the range check runs
        /// afterwards on the total of 4 plus the string's byte count. A prefix that points past
        /// WriteOffset therefore throws after decoding. Example: prefix 5 at offset 0 gives
        /// bytesRead 9, which must not exceed WriteOffset.
        /// </summary>
        public void ReadStringPrependedLength(int offset, out string value, out int bytesRead)
        {
            bytesRead = byteSerializer.ReadStringPrefixedLength(Buffer, offset, out value);
            CheckReadingOffsetBoundaries(offset, bytesRead);
        }

        /// <summary>
        /// length counts bytes, not characters; they are decoded as UTF-8.
        /// </summary>
        public void ReadStringFixedLength(int offset, int length, out string value)
        {
            CheckReadingOffsetBoundaries(offset, length);
            value = byteSerializer.ReadString(Buffer, offset, length);
        }

        public void Read(int offset, out DateTime value, out int bytesRead)
        {
            // Only the 4 bytes of the short form are checked here; in the 9-byte form, the nested
            // long Read checks the remaining 8 bytes.
            CheckReadingOffsetBoundaries(offset, BinaryHelpers.SizeOfFourBytes);
            var storedInTicks = Buffer[offset];
            // In the short form the first byte is the day, which is at most 31, so 255 can only be
            // the marker in front of a tick count.
            if (byte.MaxValue == storedInTicks)
            {
                long valueInTicks;
                Read(checked(offset + BinaryHelpers.SizeOfByte), out valueInTicks, out bytesRead);
                // Adds the marker byte, so the long form reports 9.
                bytesRead = checked(bytesRead + BinaryHelpers.SizeOfByte);
                // Only ticks are stored, so the result has DateTimeKind.Unspecified.
                value = new DateTime(valueInTicks);
                return;
            }

            // Short form: day, month, then a 16-bit year; the result is midnight of that date.
            bytesRead = byteSerializer.Read(Buffer, offset, out value);
        }

        public void Read(int offset, out TimeSpan value, out int bytesRead)
        {
            // Three bytes in the order seconds, minutes, hours.
            CheckReadingOffsetBoundaries(offset, BinaryHelpers.SizeOfThreeBytes);
            bytesRead = byteSerializer.Read(Buffer, offset, out value);
        }

        public void Read(int offset, out decimal value, out int bytesRead)
        {
            CheckReadingOffsetBoundaries(offset, BinaryHelpers.SizeOfSixteenBytes);
            bytesRead = byteSerializer.Read(Buffer, offset, out value);
        }

        #endregion Reads
    }
}
