/*
 * Bundles the runtime's stores, result cache, license validator, optional stdio handler and
 * extraction lock, all passed in once through the constructor, and hands the same instances back
 * from accessor methods without wrapping them. Registration and unregistration calls are forwarded
 * to the stdio handler; when no handler was supplied they become no-ops that complete at once.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellano.Connections;
using Wellano.Licensing;
using Wellano.Net.StdioProtocol;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.Secrets;
using Wellano.Runtime.Core;
using Wellano.Runtime.ResultCache;
using Wellano.Persistence.Stores;
using Wellano.Connections.Source;
using System;

namespace Wellano.Runtime;

/// <summary>
/// Default implementation of <see cref="IEnvironment"/> for the Wellano Runtime.
/// 
/// This class aggregates all stores and components exposed by the runtime and provides them
/// through their respective interfaces.
/// </summary>
public sealed class RuntimeEnvironment : IEnvironment
{
    private readonly IExtractionStores extractions;
    private readonly IConnectionStores connections;
    private readonly IStatisticsStore statistics;
    private readonly IRsaCryptoStore crypto;
    private readonly INamedStore<ValidPath, LegacySourcePassword> legacyConnectionPasswordStore;
    private readonly IResultCache resultCache;
    private readonly ILicenseValidator licenseValidator;
    private readonly IStore<ProductLicense> license;

    /// <summary>
    /// Null when the runtime runs without a stdio handler; the two registration methods check for
    /// this before forwarding. Internal, like the lock below, so other code in the assembly can
    /// reach both directly.
    /// </summary>
    internal readonly StdioHandler? stdioHandler;
    internal readonly IExtractionLock extractionLock;


    /// <summary>
    /// Stores each argument as given, with no null checks, so callers keep ownership of these
    /// components and their lifetimes.
    /// </summary>
    public RuntimeEnvironment
    (
        IExtractionStores extractions,
        IConnectionStores connections,
        IStatisticsStore statistics,
        IRsaCryptoStore cryptoStore,
        INamedStore<ValidPath, LegacySourcePassword> legacyConnectionPasswordStore,
        IResultCache resultCache,
        ILicenseValidator licenseValidator,
        IStore<ProductLicense> license,
        StdioHandler? stdioHandler,
        IExtractionLock extractionLock
    )
    {
        this.extractionLock = extractionLock;
        this.extractions = extractions;
        this.connections = connections;
        this.statistics = statistics;
        this.crypto = cryptoStore;
        this.legacyConnectionPasswordStore = legacyConnectionPasswordStore;
        this.resultCache = resultCache;
        this.licenseValidator = licenseValidator;
        this.license = license;
        this.stdioHandler = stdioHandler;
    }

    public IStatisticsStore Statistics()
        => statistics;

    public IExtractionStores Extractions()
        => extractions;

    public IConnectionStores Connections()
        => connections;

    public IRsaCryptoStore Crypto()
        => crypto;

    public IResultCache ResultCache()
        => resultCache;

    public ILicenseValidator LicenseValidator()
        => licenseValidator;

    public IStore<ProductLicense> Licenses()
        => license;

    /// <inheritdoc/>
    public INamedStore<ValidPath, LegacySourcePassword> LegacySourcePasswordStore => legacyConnectionPasswordStore;


    /// <summary>
    /// Completes immediately when there is no handler, so callers can await the result either way.
    /// </summary>
    public Task UnregisterAsync(DateTime timestamp)
    {
        if (stdioHandler is null)
            return Task.CompletedTask;

        return stdioHandler.UnregisterAsync(timestamp);
    }

    /// <summary>
    /// Without a handler the caller's own token comes back unchanged, so the caller keeps its
    /// current cancellation scope; otherwise the handler decides which token is returned.
    /// </summary>
    public Task<CancellationToken> TryRegisterAsync(DateTime timestamp, ValidPath name, CancellationToken currentScope)
    {
        if (stdioHandler is null)
            return Task.FromResult(currentScope);

        return stdioHandler.TryRegisterAsync(timestamp, name, currentScope);
    }
}
