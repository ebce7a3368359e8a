/*
 * Extension helpers that wrap streams and web sockets as channels and add buffering to any writer
 * that can flush. They also read or write single bytes and write strings as UTF-8 behind a
 * one-byte length.
 */
namespace Wellano.Io
{
    using System;
    using System.IO;
    using System.Net.WebSockets;
    using System.Threading;
    using System.Threading.Tasks;

    public static class IoExtensions
    {
        public static StreamChannel AsChannel(this Stream stream) => new StreamChannel(stream);

        public static StreamChannel AsChannel(this Stream stream, bool isSecure) => new StreamChannel(stream, isSecure);

        public static WebSocketChannel AsChannel(this WebSocket socket, bool isSecure) => new WebSocketChannel(socket, isSecure);

        public static BufferedWriter<TIo> Buffered<TIo>(this TIo io, int capacity = 8192)
            where TIo : IWrite, IFlush => new BufferedWriter<TIo>(io, capacity);

        /// <summary>
        /// Reads one byte; throws EndOfStreamException when the source has ended.
        /// </summary>
        public static async ValueTask<byte> ReadByteAsync<TIo>(this TIo io, CancellationToken cancellationToken)
            where TIo : IRead
        {
            // A new one-byte array for each call; a read of 0 means the source has ended.
            var one = new byte[1];
            if (await io.ReadAsync(one, cancellationToken) == 0)
                throw new EndOfStreamException();
            return one[0];
        }

        /// <summary>
        /// The byte is put in a one-element array so it can be passed as memory.
        /// </summary>
        public static async ValueTask WriteByteAsync<TIo>(this TIo io, byte value, CancellationToken cancellationToken)
            where TIo : IWrite => await io.WriteAsync(new[] { value }, cancellationToken);

        public static async ValueTask WriteBytesAsync<TIo>(this TIo io, ReadOnlyMemory<byte> bytes, CancellationToken cancellationToken)
            where TIo : IWrite => await io.WriteAsync(bytes, cancellationToken);

        /// <summary>
        /// Writes the string as UTF-8 after a one-byte length; returns the bytes written.
        /// </summary>
        public static int WriteStringAsUtf8WithPrefix(this Span<byte> target, string value)
        {
            // Encodes after the first byte, which is kept for the length; GetBytes throws when the
            // rest of target is too small.
            var length = Common.Encoding.Utf8NoPreamble.Instance.GetBytes(value, target[1..]);
            // checked makes an encoding longer than 255 bytes throw; "héllo" encodes to 6 bytes,
            // so target starts with 6 and 7 is returned.
            target[0] = checked((byte)length);
            return 1 + length;
        }
    }
}
