/*
 * Stream extensions and a buffer writer for variable-length unsigned integers. Each byte carries
 * seven bits, lowest group first, and every byte except the last has 0x80 set. Writers and readers
 * pair by width: Write7BitInt32 with TryRead7BitInt32, and Write7BitBigInt with
 * TryRead7BitBigInteger. Write7BitUint64 writes the same layout into a byte array, sized by
 * Get7BitUint64OutputSize. WriteInt32 is the exception and writes four fixed bytes.
 */
using System;
using System.IO;
using System.Numerics;

namespace Wellano.Common.Encoding
{
    // Small-endian (most significant byte is last) Base 128 (0x_7F) bit format encoding and decoding.
    // Some functions for compatibility with .NET standard https://docs.microsoft.com/de-de/dotnet/standard/io/binary-serialization#7-bit-encoded-integers.
    public static class LittleEndianBase128
    {
        /// <summary>
        /// Writes BitConverter's four bytes in the platform's byte order, not the 7-bit form.
        /// </summary>
        public static void WriteInt32(this Stream stream, int value)
        {
            stream.Write(BitConverter.GetBytes(value), 0, 4);
        }

        public static void Write7BitInt32(this Stream stream, int value)
        {
            // The checked cast throws OverflowException for a negative value instead of encoding
            // it.
            stream.Write7BitInt32(checked((uint)value));
        }

        /// <summary>
        /// Example: 300 is 0x12C. The first byte is 0x2C | 0x80 = 0xAC, the value shifts down to 2,
        /// and the final byte is 0x02.
        /// </summary>
        public static void Write7BitInt32(this Stream stream, uint value)
        {
            while (value > 0x7F)
            {
                var LO7 = (byte)((value & 0x7F) | 0x80);
                stream.WriteByte(LO7);
                value = value >> 7;
            }

            stream.WriteByte((byte)value);
        }

        /// <summary>
        /// Same loop for BigInteger, with no size limit. A negative value skips the loop, and the
        /// cast to byte then throws OverflowException.
        /// </summary>
        public static void Write7BitBigInt(this Stream stream, BigInteger bigInteger)
        {
            while (bigInteger > 0x7F)
            {
                var LO7 = (byte)((bigInteger & 0x7F) | 0x80);
                stream.WriteByte(LO7);
                bigInteger = bigInteger >> 7;
            }

            stream.WriteByte((byte)bigInteger);
        }

        /// <summary>
        /// Returns the byte count of the 7-bit form: the number of significant bits divided by 7,
        /// rounded up, with 1 for zero. It finds this by a binary search over the limits 2^7, 2^14
        /// … 2^63, written in hex. Example: 2^35 is not below 0x800_000000 (2^35), so it needs 6
        /// bytes; any value at or above 2^63 needs 10.
        /// </summary>
        public static int Get7BitUint64OutputSize(in ulong uint64)
        {
            int outputSize;

            var value = uint64;
            if (value < 0x40000_000000)
            {
                if (value < 0x10_000000)
                {
                    if (value < 0x4000)
                    {
                        if (value < 0x80)
                        {
                            outputSize = 1;
                        }
                        else
                        {
                            outputSize = 2;
                        }
                    }
                    else
                    {
                        if (value < 0x200000)
                        {
                            outputSize = 3;
                        }
                        else
                        {
                            outputSize = 4;
                        }
                    }
                }
                else
                {
                    if (value < 0x800_000000)
                    {
                        outputSize = 5;
                    }
                    else
                    {
                        outputSize = 6;
                    }
                }
            }
            else
            {
                if (value < 0x100_000000_000000)
                {
                    if (value < 0x2_000000_000000)
                    {
                        outputSize = 7;
                    }
                    else
                    {
                        outputSize = 8;
                    }
                }
                else
                {
                    if (value < 0x8000_000000_000000)
                    {
                        outputSize = 9;
                    }
                    else
                    {
                        outputSize = 10;
                    }
                }
            }

            return outputSize;
        }

        /// <summary>
        /// Writes the value at offset and returns the number of bytes written. An offset past the
        /// buffer end makes the remaining size negative, which triggers the size error reported
        /// against uint64.
        /// </summary>
        public static int Write7BitUint64(in ulong uint64, in byte[] buffer, in int offset)
        {
            if (0 > offset)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), offset, "Offset must be zero or positive.");
            }

            var remainingBufferSize = checked(buffer.Length - offset);

            var requiredOutputSize = Get7BitUint64OutputSize(in uint64);
            if (requiredOutputSize > remainingBufferSize)
            {
                throw new ArgumentOutOfRangeException(nameof(uint64), uint64, $"Value {uint64} requires at least {requiredOutputSize} bytes in {nameof(buffer)}, but only {remainingBufferSize} bytes are available.");
            }

            // Every byte before chunkEnd gets the continuation bit. The last byte gets the
            // remaining bits, which the chosen size keeps below 0x80, so its checked cast cannot
            // overflow.
            var chunkEnd = checked(offset + requiredOutputSize - 1);

            var value = uint64;
            for (var chunkIndex = offset; chunkEnd > chunkIndex; chunkIndex = checked(chunkIndex + 1))
            {
                // 0111_1111 takes the seven least significant bits
                var LO7 = checked((byte)((value & 0b_0111_1111) | 0b_1000_0000));
                buffer[chunkIndex] = LO7;
                value = value >> 7;
            }

            buffer[chunkEnd] = checked((byte)value);
            return requiredOutputSize;
        }

        /// <summary>
        /// BigInteger's byte-array constructor reads little-endian two's complement. An array whose
        /// last byte has 0x80 set is therefore negative, and the write throws.
        /// </summary>
        public static void Write7BitBigInt(this Stream stream, byte[] bigInteger)
        {
            stream.Write7BitBigInt(new BigInteger(bigInteger));
        }

        /// <summary>
        /// Returns false when the stream ends mid-number, leaving a partial result. Reading stops
        /// after the fifth byte even if its continuation bit is set, and shiftLeft never exceeds 5,
        /// so the final check succeeds whenever the loop ends without end of stream. Example: 0xAC
        /// 0x02 gives 0x2C | (2 &lt;&lt; 7) = 300.
        /// </summary>
        public static bool TryRead7BitInt32(this Stream stream, out int result)
        {
            result = 0;
            int nextValue;
            var shiftLeft = 0;
            do
            {
                nextValue = stream.ReadByte();
                if (nextValue == -1)
                {
                    return false;
                }

                var curValue = (byte)(nextValue & 0x7f);
                result = result | (curValue << checked(7 * shiftLeft));
                shiftLeft = checked(shiftLeft + 1);
            }
            while (nextValue > 0x7f && shiftLeft < 5);
            return shiftLeft < 6;
        }

        /// <summary>
        /// Reads until a byte without the continuation bit, with no length limit, and returns false
        /// if the stream ends first. The result is never negative, because each group is or-ed in
        /// as a non-negative value.
        /// </summary>
        public static bool TryRead7BitBigInteger(this Stream stream, out BigInteger bigInteger)
        {
            bigInteger = BigInteger.Zero;
            int nextValue;
            var shiftLeft = 0;
            do
            {
                nextValue = stream.ReadByte();
                if (nextValue == -1)
                {
                    return false;
                }

                var curValue = (BigInteger)(nextValue & 0x7f);
                bigInteger = bigInteger | (curValue << checked(7 * shiftLeft));
                shiftLeft = checked(shiftLeft + 1);
            }
            while (nextValue > 0x7f);

            return true;
        }
    }
}
