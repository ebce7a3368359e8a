using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;


namespace Wellano.Net {

	/// <summary>
	/// A very simple and lightweight bidirectional communication primitive,
	/// dealing only in arrays of bytes without any kind of flow control or framing
	/// </summary>
	public readonly struct AsyncChannel {
		/// <summary>
		/// Segment of one byte used to send and receive individual bytes
		/// </summary>
		private readonly ArraySegment<byte> byteSegment;

		/// <summary>Asynchronous functionality to receive bytes from remote</summary>
		public ReadAsync ReadAsync { get; }

		/// <summary>Asynchronous functionality to send bytes to remote</summary>
		public WriteAsync WriteAsync { get; }

		/// <summary>Asynchronous functionality to initiate transmission of any buffered data</summary>
		public FlushAsync FlushAsync { get; }

		/// <summary>Indicates whether underlying stream is secure or not</summary>
		public bool IsSecure { get; }

		/// <summary>
		/// A very simple and lightweight abstraction on top of a <see cref="Stream"/>
		/// dealing only in arrays of bytes without any kind of flow control or framing
		/// </summary>
		/// <param name="stream">The underlying stream to be abstracted, may not be null</param>
		/// <param name="isSecure">Indicates whether underlying stream is secure or not</param>
		/// <param name="reportActivity">Action called before each read to report activity, may be null</param>
		private AsyncChannel(Stream stream, in bool isSecure, Action reportActivity) {
			// The one-byte buffer is a reference shared by every copy of this struct. Single-byte
			// sends and receives must not overlap, or one overwrites the other's byte.
			byteSegment = new ArraySegment<byte>(new byte[1], 0, 1);
			// The activity check is chosen once here, so reads need no per-call null test;
			// reportActivity runs before each read starts, not after data arrives.
			ReadAsync = reportActivity == null ? new ReadAsync(async(ArraySegment<byte> readSegment, CancellationToken cancellationToken) => await stream.ReadAsync(readSegment.Array, readSegment.Offset, readSegment.Count, cancellationToken)) : new ReadAsync(async(ArraySegment<byte> readSegment, CancellationToken cancellationToken) => { reportActivity(); return await stream.ReadAsync(readSegment.Array, readSegment.Offset, readSegment.Count, cancellationToken); });
			WriteAsync = new WriteAsync((segment, token) => stream.WriteAsync(segment.Array, segment.Offset, segment.Count, token));
			IsSecure = isSecure;
			// Bound to the stream's FlushAsync(CancellationToken).
			FlushAsync = stream.FlushAsync;
		}

		/// <summary>
		/// A channel on a stream; it counts as secure when the stream is an encrypted authenticated
		/// stream, such as a TLS stream.
		/// </summary>
		public AsyncChannel(Stream stream) : this(stream, null) { }

		/// <inheritdoc cref="AsyncChannel(Stream)"/>
		/// <param name="reportActivity">Action called before each read to report activity, may be null</param>
		public AsyncChannel(Stream stream, Action? reportActivity) : this(stream, stream is System.Net.Security.AuthenticatedStream { IsEncrypted: true }, reportActivity) { }

		/// <summary>
		/// Creates a new instance excplicitly specifying functionality to handle
		/// inbound and outbound communication
		/// </summary>
		/// <param name="readAsync">Function to receive bytes from remote</param>
		/// <param name="writeAsync">Function to send bytes to remote</param>
		/// <param name="flushAsync">Function to initiate transmission of any buffered data</param>
		/// <param name="isSecure">Indicates whether underlying stream is secure or not</param>
		public AsyncChannel(ReadAsync readAsync, WriteAsync writeAsync, FlushAsync flushAsync, bool isSecure) {
			// The delegates are stored as given, without null checks.
			byteSegment = new ArraySegment<byte>(new byte[1], 0, 1);
			ReadAsync = readAsync;
			WriteAsync = writeAsync;
			FlushAsync = flushAsync;
			IsSecure = isSecure;
		}

		/// <summary>
		/// A very simple and lightweight abstraction on top of a <see cref="WebSocket"/>
		/// dealing only in arrays of bytes without any kind of flow control or framing
		/// </summary>
		/// <param name="webSocket">The underlying web socket to be abstracted, may not be null</param>
		/// <param name="isSecure">Indicates whether underlying stream is secure or not</param>
		/// <param name="timeout">Timeout for operations to complete</param>
		public AsyncChannel(WebSocket webSocket, in bool isSecure, TimeSpan timeout) {
			byteSegment = new ArraySegment<byte>(new byte[1], 0, 1);
			ReadAsync = new ReadAsync(async(ArraySegment<byte> segment, CancellationToken token) => {
				using CancellationTokenSource timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(token);
				// Each call gets its own timeout; the linked source cancels when either the
				// caller's token or the timeout fires, and both surface as
				// OperationCanceledException.
				timeoutSource.CancelAfter(timeout);
				WebSocketReceiveResult result = await webSocket.ReceiveAsync(segment, timeoutSource.Token);
				// Only the byte count is used; message type and end-of-message are ignored. A
				// close frame has a count of 0, which the receive helpers turn into
				// EndOfStreamException.
				return result.Count;
			});
			WriteAsync = new WriteAsync(async(segment, token) => {
				using CancellationTokenSource timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(token);
				timeoutSource.CancelAfter(timeout);
				// Every write goes out as one complete binary message; the reading side gets no
				// framing beyond that.
				await webSocket.SendAsync(segment, WebSocketMessageType.Binary, true, timeoutSource.Token);
			});
			// Nothing is buffered on this side, so flushing completes at once.
			FlushAsync = _ => Task.CompletedTask;
			IsSecure = isSecure;
		}

		/// <summary>
		/// A very simple and lightweight abstraction on top of a <see cref="WebSocket"/>
		/// dealing only in arrays of bytes without any kind of flow control or framing
		/// </summary>
		/// <param name="webSocket">The underlying web socket to be abstracted, may not be null</param>
		/// <param name="isSecure">Indicates whether underlying stream is secure or not</param>
		public AsyncChannel(WebSocket webSocket, in bool isSecure) {
			byteSegment = new ArraySegment<byte>(new byte[1], 0, 1);
			ReadAsync = new ReadAsync(async(ArraySegment<byte> segment, CancellationToken token) => {
				WebSocketReceiveResult result = await webSocket.ReceiveAsync(segment, token);
				return result.Count;
			});
			WriteAsync = new WriteAsync((segment, token) => webSocket.SendAsync(segment, WebSocketMessageType.Binary, true, token));
			FlushAsync = _ => Task.CompletedTask;
			IsSecure = isSecure;
		}

		/// <summary>
		/// Send a single byte to remote endpoint
		/// </summary>
		/// <param name="value">Value to send</param>
		/// <param name="cancellationToken">Option to cancel operation from outside</param>
		/// <returns>Awaitable task</returns>
		public Task SendAsync(in byte value, in CancellationToken cancellationToken) {
			// The shared buffer is overwritten here, so this task must complete before the next
			// single-byte send or receive.
			byteSegment.Array[byteSegment.Offset] = value;
			return WriteAsync(byteSegment, cancellationToken);
		}

		/// <summary>
		/// Receive a single byte from remote endpoint
		/// </summary>
		/// <param name="cancellationToken">Option to cancel operation from outside</param>
		/// <returns>The received byte</returns>
		/// <exception cref="EndOfStreamException">Raised if zero bytes are read</exception>
		public async Task<byte> ReceiveAsync(CancellationToken cancellationToken) {
			int count = await ReadAsync(byteSegment, cancellationToken);
			// Zero bytes means the remote side has closed.
			if(count == 0) throw new EndOfStreamException();
			return byteSegment.Array[byteSegment.Offset];
		}

		/// <summary>
		/// Read a specific number of bytes from a remote endpoint
		/// </summary>
		/// <param name="receiveSegment">Memory buffer and indices</param>
		/// <param name="cancellationToken">Option to cancel operation from outside</param>
		/// <returns>Awaitable task</returns>
		/// <exception cref="ArgumentNullException">Raised if buffer segment is null</exception>
		/// <exception cref="EndOfStreamException">Raised if zero bytes are read</exception>
		public async Task ReceiveAsync(ArraySegment<byte> receiveSegment, CancellationToken cancellationToken) {
			// A default ArraySegment has a null Array.
			byte[] buffer = receiveSegment.Array ?? throw new ArgumentNullException("receiveSegment.Array");
			int offset = receiveSegment.Offset;
			// Example: offset 10 and count 6 fill indices 10 to 15, repeating reads until all 6
			// bytes have arrived.
			int offsetEnd = offset + receiveSegment.Count;
			while(offset < offsetEnd) {
				ArraySegment<byte> readSegment = new ArraySegment<byte>(buffer, offset, offsetEnd - offset);
				int count = await ReadAsync(readSegment, cancellationToken);
				// Bytes already read stay in the buffer when the stream ends early.
				if(count == 0) throw new EndOfStreamException();
				offset = offset + count;
			}
		}
	}
}
