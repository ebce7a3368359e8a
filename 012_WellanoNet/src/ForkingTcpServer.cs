/*
 * Accepts TCP connections on every IPv6 address and hands each one to a new instance of the
 * configured program. For each client it starts that process, adds it to the job, duplicates the
 * client socket into it and writes the duplicate's description to the process's standard input.
 * The frame is a two-byte little-endian length, the protocol information bytes, then one options
 * byte. SerializeSocketInfo writes that frame, and ReadSocketInfoAsync, run in the started
 * process, reads it back. Run builds the server and passes HandleClient to AsyncTcpServer as the
 * client handler.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Win32;

namespace Wellano.Net {
	public readonly struct ForkingTcpServer {
		public static async Task<SocketInformation> ReadSocketInfoAsync() {
			// Room for the length prefix plus the largest payload a ushort length can describe.
			byte[] buffer = new byte[2 + ushort.MaxValue];
			using Stream stdIn = Console.OpenStandardInput();
			int totalReadCount = 0;
			ushort length = 0;
			// Loops until the whole frame (prefix, payload and options byte) has arrived; while
			// length is still 0 the condition needs only 3 bytes, so a zero-length payload ends
			// after the first 3. Example: prefix bytes 0x14,0x02 give length 532, and the loop
			// runs until 535 bytes are in.
			while (checked(2 + length + 1) > totalReadCount) {
				int readCount = await stdIn.ReadAsync(buffer, totalReadCount, checked(buffer.Length - totalReadCount));
				// The writer closed standard input before a full frame arrived.
				if (0 == readCount) throw new EndOfStreamException();
				totalReadCount = checked(totalReadCount + readCount);
				// Decodes the little-endian length once both prefix bytes are present; it is
				// decoded only once.
				if(0 == length && 2 <= totalReadCount) length = checked((ushort)(buffer[0] | buffer[1]<<8));
			}
			byte[] protocolInfo = new byte[length];
			Buffer.BlockCopy(buffer, 2, protocolInfo, 0, length);
			return new SocketInformation {
				ProtocolInformation = protocolInfo,
				Options = (SocketInformationOptions)buffer[checked(2+length)]
			};
		}

		readonly LoggerBase logger;
		readonly string applicationName;
		readonly Job job;
		/// <summary>
		/// The job is stored without a null check.
		/// </summary>
		ForkingTcpServer(in LoggerBase logger, in string applicationName, in Job job) {
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
			this.applicationName = string.IsNullOrEmpty(applicationName) ? throw new Common.ArgumentNullOrEmptyException(nameof(applicationName)) : applicationName;
			this.job = job;
		}

		readonly struct WorkerProcess {
			static ArraySegment<byte> SerializeSocketInfo(in SocketInformation socketInfo) {
				byte[] protocolInfo = socketInfo.ProtocolInformation;
				// Throws OverflowException when the protocol information exceeds 65535 bytes, the
				// most the two-byte prefix can carry.
				ushort length = checked((ushort)protocolInfo.Length);
				byte[] socketInfoSerialized = new byte[2 + length + 1];
				socketInfoSerialized[0] = (byte)length;
				socketInfoSerialized[1] = (byte)(length>>8);
				Buffer.BlockCopy(protocolInfo, 0, socketInfoSerialized, 2, length);
				// Checked: options values above 255 throw instead of being truncated.
				socketInfoSerialized[2+length] = checked((byte)socketInfo.Options);
				return new ArraySegment<byte>(socketInfoSerialized, 0, socketInfoSerialized.Length);
			}

			readonly Job job;
			readonly Socket clientSocket;
			WorkerProcess(in Job job, in Socket clientSocket) {
				this.job = job;
				this.clientSocket = clientSocket;
			}
			/// <summary>
			/// Adds the new process to the job before the socket is handed over. DuplicateAndClose
			/// closes this process's copy of the socket, so clientSocket is unusable afterwards.
			/// Disposing standard input after the flush ends the started process's input.
			/// </summary>
			async Task Initialize(ProcessInformation processInformation, CancellationToken cancellationToken) {
				job.AddProcess(processInformation.ProcessHandle.SafeWaitHandle.DangerousGetHandle());
				SocketInformation socketInfo = clientSocket.DuplicateAndClose((int)processInformation.ProcessId);
				ArraySegment<byte> socketInfoSerialized = SerializeSocketInfo(socketInfo);
				Stream stdIn = processInformation.StandardInput;
				await stdIn.WriteAsync(socketInfoSerialized.Array, socketInfoSerialized.Offset, socketInfoSerialized.Count, cancellationToken);
				await stdIn.FlushAsync(cancellationToken);
				stdIn.Dispose();
			}
			internal static Task Run(in LoggerBase logger, in string applicationName, in Job job, in Socket clientSocket, in CancellationToken cancellationToken) {
				WorkerProcess process = new WorkerProcess(job, clientSocket);
				return ProcessAsync.Run(logger, applicationName, string.Empty, true, false, false, process.Initialize, cancellationToken);
			}
		}

		Task HandleClient(Socket clientSocket, CancellationToken cancellationToken) => WorkerProcess.Run(logger, applicationName, job, clientSocket, cancellationToken);

		public static Task Run(in LoggerBase logger, in ushort tcpPort, Action listeningCallback, in string applicationName, in Job job, in CancellationToken cancellationToken) {
			// Rejects port 0 before any server state is built.
			if (0 == tcpPort) throw new ArgumentOutOfRangeException("Port number 0 is reserved and cannot be used");
			ForkingTcpServer server = new ForkingTcpServer(logger, applicationName, job);
			return AsyncTcpServer.Run(logger, new IPEndPoint(IPAddress.IPv6Any, tcpPort), listeningCallback, server.HandleClient, cancellationToken);
		}
	}
}
