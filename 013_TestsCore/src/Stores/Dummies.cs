using System.IO;
using Wellano.Connections;
using Wellano.Extractors.Common;
using Wellano.Logging;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Secrets;
using Wellano.Runtime.Core;

namespace Tests.Core.Stores;

/// <summary>
/// A log that drops every entry; started when made, as the stores' and builders' logs must be.
/// </summary>
public sealed class LogDummy : LoggerBase
{
    public LogDummy() => Start(DateTime.UtcNow);

    protected override void AppendUnchecked(in LogEntry entry)
    {
    }
}

/// <summary>
/// A lock that every caller acquires at once.
/// </summary>
public sealed class DummyExtractionLock : IExtractionLock
{
    public Task<IExtractionGuard> AcquireAsync(CancellationToken cancellationToken) => Task.FromResult<IExtractionGuard>(new Guard());

    private sealed class Guard : IExtractionGuard
    {
        public void Release()
        {
        }

        public void Dispose()
        {
        }
    }
}

/// <summary>
/// Secret crypto that leaves the bytes as they are, so tests read back what they stored.
/// </summary>
public sealed class NothingRsaCryptoStore : IRsaCryptoStore
{
    public Task<IRsaCrypto> OpenAsync() => Task.FromResult<IRsaCrypto>(new NothingRsaCrypto());

    private sealed class NothingRsaCrypto : IRsaCrypto
    {
        public byte[] Encrypt(ReadOnlySpan<byte> data) => data.ToArray();

        public int Decrypt(ReadOnlySpan<byte> data, Span<byte> destination)
        {
            data.CopyTo(destination);
            return data.Length;
        }

        public void Dispose()
        {
        }
    }
}

/// <summary>
/// Entity directory of the in-memory persistences: it points at a folder that does not exist, so
/// it lists nothing and deletes nothing.
/// </summary>
public sealed class DirectoryMappingStub() : DirectoryPathMapping(Path.Combine(Path.GetTempPath(), "tests-core-" + Guid.NewGuid().ToString("N")));

/// <summary>
/// Connection metadata from a function of the connection type.
/// </summary>
public sealed class ConfigurableConnectionsMetadata(Func<ConnectionType, IConnectionInfo> getInfo) : IConnectionsMetadata
{
    public IConnectionInfo GetInfo(ConnectionType connectionType) => getInfo(connectionType);
}
