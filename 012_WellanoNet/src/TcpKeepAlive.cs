using System;
using System.Net.Sockets;


namespace Wellano.Net {

	/// <summary>
	/// A simpler abstraction on top of the buggy<see cref="IOControlCode.KeepAliveValues"/> API
	/// </summary>
	public sealed class TcpKeepAlive {
		/// <summary>
		/// The default timeout that connections are considered inactive after
		/// </summary>
		private static readonly TimeSpan defaultInactivityTimeout = TimeSpan.FromMinutes(2);

		/// <summary>
		/// The timeout between probes after connection considered inactive after
		/// </summary>
		private static readonly TimeSpan defaultRetryTimeout = TimeSpan.FromSeconds(1);

		/// <summary>Whether to probe for inactivity and if the connection is still alive</summary>
		private bool? enabled;

		/// <summary>Whether to probe for inactivity and if the connection is still alive</summary>
		public bool Enabled { get { return enabled ?? true; } set { enabled = value == true ? null : new bool?(false); } }

		/// <summary> After the connection is idle for this period of time, TCP keepalive packets are sent</summary>
		private TimeSpan? inactivityTimeout;

		/// <summary>
		/// After the connection is idle for this period of time, TCP keepalive packets are sent
		/// </summary>
		public TimeSpan InactivityTimeout { get { return inactivityTimeout ?? defaultInactivityTimeout; } set { inactivityTimeout = defaultInactivityTimeout != value ? new TimeSpan?(value) : null; } }

		/// <summary>
		/// If the connection is idle, how much recommended to wait after sending a failed TCP keepalive packet before sending another TCP keepalive packet.
		/// </summary>
		public TimeSpan RetryTimeout { get { return retryTimeout ?? defaultRetryTimeout; } set { retryTimeout = defaultRetryTimeout != value ? new TimeSpan?(value) : null; } }

		/// <summary> If the connection is idle, how much recommended to wait after sending a failed TCP keepalive packet before sending another TCP keepalive packet.
		/// </summary>
		private TimeSpan? retryTimeout;

		/// <summary>
		/// Applies the keep-alive settings to a socket.
		/// </summary>
		/// <param name="socket">The socket to configure, may not be null</param>
		/// <exception cref="ArgumentNullException">Raised if socket is null</exception>
		public void Set(Socket socket) {
			if(null == socket) throw new ArgumentNullException(nameof(socket));
			if(!OperatingSystem.IsWindows()) {
				// Other systems lack KeepAliveValues; their socket options take whole seconds.
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, Enabled);
				if(Enabled) {
					socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveTime, checked((int)InactivityTimeout.TotalSeconds));
					socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveInterval, checked((int)RetryTimeout.TotalSeconds));
				}
				return;
			}
			// Three 32-bit little-endian fields: on/off flag, idle time and probe interval, both
			// in milliseconds. Bytes 1 to 3 stay zero, so the flag reads as 0 or 1.
			byte[] byteBuffer = new byte[12];
			byteBuffer[0] = (byte)(Enabled ? 1 : 0);

			// Timeouts in milliseconds, encoded little endian
			uint inactivityTimeoutMillis = checked((uint)InactivityTimeout.TotalMilliseconds);
			// Checked casts throw OverflowException for negative spans or spans above
			// uint.MaxValue milliseconds; fractions are truncated, e.g. 1.5 ms becomes 1.
			uint retryTimeoutMillis = checked((uint)RetryTimeout.TotalMilliseconds);
			// Example: the default 2 minutes is 120000 ms = 0x0001D4C0, stored as C0 D4 01 00; the
			// 1 s retry becomes E8 03 00 00.
			byteBuffer[4] = (byte)inactivityTimeoutMillis;
			byteBuffer[5] = (byte)(inactivityTimeoutMillis >> 8);
			byteBuffer[6] = (byte)(inactivityTimeoutMillis >> 16);
			byteBuffer[7] = (byte)(inactivityTimeoutMillis >> 24);
			byteBuffer[8] = (byte)retryTimeoutMillis;
			byteBuffer[9] = (byte)(retryTimeoutMillis >> 8);
			byteBuffer[10] = (byte)(retryTimeoutMillis >> 16);
			byteBuffer[11] = (byte)(retryTimeoutMillis >> 24);
			// No output is expected from this control code, so the output buffer is null.
			socket.IOControl(IOControlCode.KeepAliveValues, byteBuffer, null);
		}
	}
}
