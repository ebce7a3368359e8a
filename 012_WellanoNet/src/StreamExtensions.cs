/*
 * Adds stream helpers that block with a timeout, pass a duplicated socket to another process and
 * exchange single booleans. The socket frame matches the one ForkingTcpServer writes: a two-byte
 * little-endian length, the protocol information, then one options byte.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace Wellano.Net {
	public static class StreamExtensions {
		/// <summary>
		/// Waits up to timeout milliseconds for an asynchronous read and throws TimeoutException if
		/// it has not finished; the read itself keeps running. Failures surface as the inner
		/// exception rather than as AggregateException.
		/// </summary>
		public static int Read(this Stream stream, byte[] buffer, int offset, int count, int timeout) {
			System.Threading.Tasks.Task<int> readTask = stream.ReadAsync(buffer, offset, count);
			try {
				if(!readTask.Wait(timeout)) throw new TimeoutException();
			} catch(AggregateException ex) {
				throw ex.InnerException;
			}
			return readTask.Result;
		}
		public static void Write(this Stream stream, byte[] buffer, int offset, int count, int timeout) {
			try {
				stream.Write(buffer, offset, count);
			} catch(AggregateException ex) {
				throw ex.InnerException;
			}
		}

		public static Socket ReadSocket(this Stream input, int readTimeout) {
			if(input is null) throw new ArgumentNullException(nameof(input));
			// Sized for the largest frame: the prefix, 65535 payload bytes and the options byte.
			byte[] buffer = new byte[sizeof(ushort) + ushort.MaxValue + 1];
			int readCount = input.Read(buffer, 0, sizeof(ushort), readTimeout);
			if(0 >= readCount) throw new EndOfStreamException();
			int totalReadCount = readCount;
			// A read may return just one prefix byte, so a second read fetches the other.
			if(1 == totalReadCount) {
				readCount = input.Read(buffer, totalReadCount, checked(sizeof(ushort) - totalReadCount), readTimeout);
				if(0 >= readCount) throw new EndOfStreamException();
				totalReadCount = checked(totalReadCount + readCount);
			}
			ushort byteCount = buffer[0];
			byteCount = checked((ushort)(byteCount | (buffer[1] << 8)));
			// Each read asks only for the bytes still missing, so nothing past the frame is taken
			// from the stream. Example: prefix 0x05,0x00 gives byteCount 5, an 8-byte frame, and
			// the options byte at index 7.
			while (checked(2 + byteCount + 1) > totalReadCount) {
				readCount = input.Read(buffer, totalReadCount, checked(2 + byteCount + 1 - totalReadCount), readTimeout);
				if(0 >= readCount) throw new EndOfStreamException();
				totalReadCount = checked(totalReadCount + readCount);
			}
			byte[] snapshot = new byte[byteCount];
			Buffer.BlockCopy(buffer, 2, snapshot, 0, byteCount);
			return new Socket(new SocketInformation {
				ProtocolInformation = snapshot,
				Options = (SocketInformationOptions)buffer[checked(2 + byteCount)]
			});
		}
		public static void Write(this Stream output, Socket socket, int targetProcessId, int writeTimeout) {
			if(output is null) throw new ArgumentNullException(nameof(output));
			if(socket is null) throw new ArgumentNullException(nameof(socket));
			// DuplicateAndClose closes the socket in this process, so it cannot be used after this
			// call, even if the write fails.
			SocketInformation socketInfo = socket.DuplicateAndClose(targetProcessId);
			byte[] protocolInfo = socketInfo.ProtocolInformation;
			ushort length = checked((ushort)protocolInfo.Length);
			byte[] socketInfoSerialized = new byte[2 + length + 1];
			socketInfoSerialized[0] = (byte)length;
			socketInfoSerialized[1] = (byte)(length >> 8);
			Buffer.BlockCopy(protocolInfo, 0, socketInfoSerialized, 2, length);
			// Options values above 255 throw OverflowException instead of being truncated.
			checked {
				socketInfoSerialized[2 + length] = (byte)socketInfo.Options;
			}
			output.Write(socketInfoSerialized, 0, socketInfoSerialized.Length, writeTimeout);
		}
		public static bool ReadBool(this Stream input, int readTimeout) {
			if (input is null) throw new ArgumentNullException(nameof(input));
			byte[] buffer = new byte[sizeof(byte)];
			int readCount = input.Read(buffer, 0, buffer.Length, readTimeout);
			if (0 >= readCount) throw new EndOfStreamException();
			// Any non-zero byte reads as true; the matching writer sends 1 or 0.
			return 0 != buffer[0];
		}
		public static void Write(this Stream output, bool value, int writeTimeout) {
			if (output is null) throw new ArgumentNullException(nameof(output));
			output.Write(new[] { value ? (byte)1 : (byte)0 }, 0, 1, writeTimeout);
		}
	}
}
