namespace Wellano.Io
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Reads bytes from a source; 0 means the source has ended.
    /// </summary>
    public interface IRead
    {
        ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Writes all of the given bytes; returns the count written.
    /// </summary>
    public interface IWrite
    {
        ValueTask<int> WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Sends on whatever has been buffered.
    /// </summary>
    public interface IFlush
    {
        ValueTask FlushAsync(CancellationToken cancellationToken);
    }

    public interface ISecureConnection
    {
        bool IsSecure();
    }

    /// <summary>
    /// A two-way byte connection, such as a network stream.
    /// </summary>
    public interface IChannel : IRead, IWrite, IFlush, ISecureConnection
    {
    }
}
