namespace Wellano.Io
{
    using System;
    using System.Net.WebSockets;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// A channel over a web socket: each write goes out as one whole binary message, and a read
    /// returns 0 once the peer has closed.
    /// </summary>
    public readonly struct WebSocketChannel : IChannel
    {
        private readonly WebSocket socket;
        private readonly bool isSecure;

        public WebSocketChannel(WebSocket socket, bool isSecure)
        {
            this.socket = socket;
            this.isSecure = isSecure;
        }

        public async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken)
        {
            var result = await this.socket.ReceiveAsync(buffer, cancellationToken);
            return result.MessageType == WebSocketMessageType.Close ? 0 : result.Count;
        }

        public async ValueTask<int> WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken)
        {
            await this.socket.SendAsync(buffer, WebSocketMessageType.Binary, true, cancellationToken);
            return buffer.Length;
        }

        public ValueTask FlushAsync(CancellationToken cancellationToken) => ValueTask.CompletedTask;

        public bool IsSecure() => this.isSecure;
    }
}
