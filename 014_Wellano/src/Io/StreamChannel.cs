namespace Wellano.Io
{
    using System;
    using System.IO;
    using System.Net.Security;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// A channel over a stream. The stream counts as secure when it is an encrypted authenticated
    /// stream (TLS or Negotiate), unless the caller says otherwise.
    /// </summary>
    public readonly struct StreamChannel : IChannel
    {
        private readonly Stream stream;
        private readonly bool isSecure;
        private readonly Action? reportActivity;

        public StreamChannel(Stream stream, bool isSecure, Action? reportActivity = null)
        {
            this.stream = stream;
            this.isSecure = isSecure;
            this.reportActivity = reportActivity;
        }

        public StreamChannel(Stream stream)
            : this(stream, stream is AuthenticatedStream { IsEncrypted: true })
        {
        }

        /// <summary>
        /// The same channel, calling reportActivity before each read.
        /// </summary>
        public StreamChannel WithActivityReporting(Action? reportActivity) => new StreamChannel(this.stream, this.isSecure, reportActivity);

        public ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken)
        {
            this.reportActivity?.Invoke();
            return this.stream.ReadAsync(buffer, cancellationToken);
        }

        public async ValueTask<int> WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken)
        {
            await this.stream.WriteAsync(buffer, cancellationToken);
            return buffer.Length;
        }

        public ValueTask FlushAsync(CancellationToken cancellationToken) => new ValueTask(this.stream.FlushAsync(cancellationToken));

        public bool IsSecure() => this.isSecure;
    }
}
