using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using Wellano.Common;
using Wellano.Logging;


namespace Wellano.Net {

	/// <summary>
	/// A simple asynchronous server based on TCP that supports IPv4/IPv6 and accepts multiple concurrent clients
	/// </summary>
	/// <remarks>
	/// Accepts clients in a continuous loop, handles each in a separate task and stops listening when cancelled
	/// </remarks>
	public readonly struct AsyncTcpServer {
		/// <summary>Maximum queue length of pending TCP connection requests by client</summary>
		private const int Backlog = int.MaxValue;

		/// <summary>Timeout in milliseconds waiting for threads to exit cleanly</summary>
		private const int StopTimeout = 5000;

		/// <summary>Log to use</summary>
		private readonly LogWithSource log;

		/// <summary>The low-level socket for listening for incoming connections</summary>
		private readonly Socket listener;

		/// <summary>Delegate for asynchronously handling client requests after connecting</summary>
		private readonly Func<Socket, CancellationToken, Task> handleClientAsync;

		/// <summary>Cancellation token and task owned by <see cref="Node"/> for cancelling all the network operations</summary>
		private readonly CancellationToken cancellationToken;

		/// <summary>Non-Cancelled task used for determening whether <see cref="cancellationToken"/> has fired</summary>
		private readonly Task cancellationTask;

		/// <summary>Countdown event to keep track of number of active clients</summary>
		private readonly AsyncCountdown asyncCountdown;

		/// <summary>
		/// Creates the server state for a listening socket
		/// </summary>
		/// <param name="logger">Log to write debug output to, may not be null</param>
		/// <param name="listener">The socket for listening for incoming connections, may not be null</param>
		/// <param name="handleClientAsync">Delegate for asynchronously handling client requests after connecting, may not be null</param>
		/// <param name="cancellationToken">Cancellation token and task owned by <see cref="Node"/> for cancelling all the network operations</param>
		private AsyncTcpServer(in LoggerBase logger, in Socket listener, in Func<Socket, CancellationToken, Task> handleClientAsync, in CancellationToken cancellationToken) {
			log = logger.WithSource(nameof(AsyncTcpServer));
			this.listener = listener;
			this.handleClientAsync = handleClientAsync;
			this.cancellationToken = cancellationToken;
			// Never completes on its own; it becomes cancelled when the token fires, which gives
			// accepting something to race against. A token that is already cancelled cancels it at
			// once.
			cancellationTask = Task.Delay(-1, this.cancellationToken);
			// The initial count of 1 stands for the accept loop itself, so the count cannot reach
			// zero while clients are still being accepted; Stop removes it.
			asyncCountdown = new AsyncCountdown(1);
		}

		/// <summary>Asynchronously handles the request made by a client</summary>
		/// <param name="client">Socket to use for server response</param>
		private async Task HandleClientAsync(Socket client) {
			// This runs before HandleClientAsync first awaits, so the count rises before
			// AcceptAsync returns and Stop cannot miss this client.
			asyncCountdown.Increment();
			string name = "unknown";
			try {
				if(client.RemoteEndPoint != null) {
					string text = client.RemoteEndPoint.ToString();
					if(text != null && text.Length > 0) name = text;
				}
				log.Inform($"Client {name} connected");
				try {
					await handleClientAsync(client, cancellationToken);
				} catch(OperationCanceledException) {
					log.Inform($"Handling of client {name} cancelled");
				}

				if(client.Connected) {
					log.Inform($"Disconnecting client {client.RemoteEndPoint}...");
					// Gives pending data up to StopTimeout milliseconds to be sent before the
					// socket closes.
					client.Close(StopTimeout);
				}
			} catch(Exception exception) {
				log.Err($"Client {name} threw exception", exception);
			} finally {
				// Runs even when the handler throws, so the countdown can still reach zero.
				client.Dispose();
				asyncCountdown.Decrement();
			}
		}

		/// <summary>
		/// Accepts a client and spawns a new task for handling it
		/// </summary>
		private async Task AcceptAsync() {
			Socket client;
			// A connection reset during accept (error 10054) only drops that attempt and the loop
			// keeps running; any other SocketException ends Run.
			try {
				Task<Socket> acceptTask = listener.AcceptAsync();
				Task acceptOrCancelled = await Task.WhenAny(acceptTask, cancellationTask);
				// Awaiting the finished task surfaces its failure or cancellation, so cancellation
				// ends the accept loop with an exception.
				await acceptOrCancelled;
				if(Equals(acceptTask, acceptOrCancelled)) {
					client = acceptTask.Result;
				} else throw new OperationCanceledException(cancellationToken);
			} catch(SocketException exception) when(10054 == exception.ErrorCode) {
				// Forcibly closed by the remote host
				return;
			}
			// Not awaited: each client runs concurrently and the next accept starts at once;
			// HandleClientAsync catches its own exceptions.
			HandleClientAsync(client);
		}

		/// <summary>Stop listening and wait for active clients to finish</summary>
		private async Task Stop() {
			listener.Close(StopTimeout); // This doubles as a signal to all handleClientAsync tasks that it's time to quit
			// Removes the accept loop's count from the constructor, so zero now means every client
			// handler has finished.
			asyncCountdown.Decrement(); // Now we have finally stopped accepting clients
			Task countdownTask = asyncCountdown.WaitForZeroAsync();
			Task timeoutTask = Task.Delay(StopTimeout);

			// Quit as soon as all active requests are finished or a timeout exceeds thew wait time
			Task task = await Task.WhenAny(countdownTask, timeoutTask);
			// Handlers still running after StopTimeout keep going in the background.
			if(Equals(timeoutTask, task)) throw new TimeoutException("Timeout while waiting for active clients");
		}

		/// <summary>
		/// Starts listening for clients and handles each request in a new task until cancelled
		/// </summary>
		/// <param name="logger">Log to write debug output to, may not be null</param>
		/// <param name="endPoint">Address and port to listen for clients on</param>
		/// <param name="listeningCallback">Delegate to invoke after socket has been bound and is listening</param>
		/// <param name="handleClientAsync">Delegate for asynchronously handling client requests after connecting, may not be null</param>
		/// <param name="cancellationToken">Cancellation token and task owned by <see cref="Node"/> for cancelling all the network operations</param>
		public static async Task Run(LoggerBase logger, IPEndPoint endPoint, Action listeningCallback, Func<Socket, CancellationToken, Task> handleClientAsync, CancellationToken cancellationToken) {
			Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
			AsyncTcpServer server = new AsyncTcpServer(logger, socket, handleClientAsync, cancellationToken);
			try {
				server.log.Inform($"Trying to listen on {endPoint}...");
				socket.Bind(endPoint);
				// The OS caps the backlog at its own limit.
				socket.Listen(Backlog);
				server.log.Inform($"Listening on {endPoint}");
				// Called only after Bind and Listen succeed; if either throws, the finally block
				// still runs Stop.
				listeningCallback();

				while(true) await server.AcceptAsync();
			} finally {
				server.log.Inform($"Stopping listener on {endPoint}...");
				try {
					// A TimeoutException from Stop replaces any exception already propagating; the
					// inner finally still disposes the socket.
					await server.Stop();
				} finally {
					socket.Dispose();
					server.log.Inform($"Listener on {endPoint} stopped");
				}
			}
		}
	}
}
