/*
 * Serves the delete-result-cache exchange: it reads one path from the request, checks Delete
 * rights on it, and then clears that extraction's entry from the result cache. The parser stores
 * the path in itemName, which WriteToOutputAsync needs, so parsing must finish before output is
 * written. Nothing is written back to the client, and an extraction that cannot be loaded ends the
 * call quietly.
 */
using System.Runtime.CompilerServices;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;
using Wellano.Runtime.ResultCache;

namespace Wellano.Rpc.Exchanges;

public class ClearResultCacheServer : IServerExchange
{
    private readonly Payload.PayloadParser itemNameParser;
    /// <summary>
    /// Set only by the parser callback, so it stays null until a path has been parsed and has
    /// passed its privilege check.
    /// </summary>
    private ValidPath? itemName;
    private readonly LogWithSource logger;

    private readonly INamedStore<ValidPath, Persistence.Extraction> extractionGeneralStore;
    private readonly ResultCachePathMappings cachePathMappings;
    private readonly IRpcServerAuthorization<ValidPath> authorization;

    private void OnEnterItemName(ValidPath path) => itemName = path;


    private ClearResultCacheServer(ILog logger, PathMapping<ValidPath> extractionGeneralPathMapping,
        ResultCachePathMappings cachePathMapping, IRpcServerAuthorization<ValidPath> auth)
    {
        authorization = auth;
        // The privilege check runs before the path is stored, so if the check throws, itemName
        // stays null and WriteToOutputAsync later throws InvalidOperationException.
        itemNameParser = new PayloadParserPathAsync<ValidPath>(async (path, cancellationToken) =>
        {
            await authorization.AssertPrivilegesAsync(RequiredPrivilege(), path, cancellationToken);
            OnEnterItemName(path);
        });
        this.logger = logger.WithSource("delete-result-cache");
        this.cachePathMappings = cachePathMapping;
        extractionGeneralStore = new NamedJsonStore<ValidPath, Persistence.Extraction>(ref logger,
            ref extractionGeneralPathMapping);
    }

    /// <summary>
    /// Item rights are looked up in contentPermissionStore through contentAccessControl for each
    /// path parsed.
    /// </summary>
    public static ClearResultCacheServer RequiresServerAndItemAccess(ILog logger,
        PathMapping<ValidPath> extractionGeneralPathMapping, ResultCachePathMappings cachePathMapping,
        AccessControl contentAccessControl, INamedStore<ValidPath, Permission> contentPermissionStore)
    {
        var auth = new AuthenticatedNameServer<ValidPath>(contentAccessControl, contentPermissionStore);
        return new ClearResultCacheServer(logger, extractionGeneralPathMapping, cachePathMapping, auth);
    }
    
    public static ClearResultCacheServer RequiresServerAccess(ILog logger,
        PathMapping<ValidPath> extractionGeneralPathMapping, ResultCachePathMappings cachePathMapping)
    {
        return new ClearResultCacheServer(logger, extractionGeneralPathMapping, cachePathMapping,
            new UnauthenticatedServer<ValidPath>());
    }


    public string ExchangeName() => "delete-result-cache";

    public Privilege RequiredPrivilege() => Privilege.Delete;

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return itemNameParser;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
    {
        var extractionName = itemName ?? throw new InvalidOperationException();
        var ex = new Persistence.Extraction();
        // Only the success flag is used, so the load acts as an existence check; an unknown
        // extraction returns here with nothing cleaned or logged.
        var success = await extractionGeneralStore.TryGetAsync(extractionName, ex, cancellationToken);
        if (!success)
            return;

        var message = FormattableStringFactory.Create("Loaded extraction {0}", extractionName.ItemName);
        logger.Debug(ref message);

        // The cleanup runs on the thread pool through Task.Run and is awaited, so the call still
        // finishes only after the entry has been cleared; the token goes both to Task.Run and to
        // the cleanup itself.
        await Task.Run(async () => await new Runtime.ResultCache.ResultCache(cachePathMappings, TimeSpan.Zero)
            .CleanupExtractionEntryAsync(logger, extractionName, cancellationToken), cancellationToken);
    }
}
