using System.Collections.Generic;
using System.IO;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Communication;
using Wellano.Rpc.Exchanges;

namespace Wellano.Distillery.Common;

/// <summary>
/// Extraction server exchanges for XtUtil.
/// </summary>
public sealed class XuExtractionExchanges : ExtractionExchangesBase<XuExtractionPathMappings>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="XuExtractionExchanges"/> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    /// <param name="pathMapping">The path mapping.</param>
    public XuExtractionExchanges(Logging.ILog logger, XuExtractionPathMappings pathMapping) : base(logger,
        pathMapping) { }

    /// <inheritdoc/>
    protected override IEnumerable<IServerExchange> ExtensionExchanges(AccessControl accessControl)
    {
        // The store is created once per enumeration and passed to every exchange below, so they
        // all check permissions against one instance; enumerating the sequence again builds a new
        // store.
        var permissionStore = new NamedJsonStore<ValidPath, Permission>(Logger, PathMappings.Permission);
        // FileMode.Create overwrites any existing content for the item rather than appending, and
        // writing requires the Edit privilege.
        yield return new SetContentServer("set-extraction-storage", PathMappings.Storage, FileMode.Create,
            Privilege.Edit, accessControl, permissionStore, Logger);
        // Each get-* exchange reads the same mapping that its set-* partner writes, so a renamed
        // or remapped pair must change together.
        yield return GetContentServer<ValidPath>.RequiresServerAndItemAccess("get-extraction-storage",
            PathMappings.Storage, false, accessControl, permissionStore);
        yield return new SetContentServer("set-extraction-destination", PathMappings.Destination, FileMode.Create,
            Privilege.Edit, accessControl, permissionStore, Logger);
        yield return GetContentServer<ValidPath>.RequiresServerAndItemAccess("get-extraction-destination",
            PathMappings.Destination, false, accessControl, permissionStore);        
        yield return new SetContentServer("set-primary-keys", PathMappings.PrimaryKeys, FileMode.Create,
            Privilege.Edit, accessControl, permissionStore, Logger);
        yield return GetContentServer<ValidPath>.RequiresServerAndItemAccess("get-primary-keys",
            PathMappings.PrimaryKeys, false, accessControl, permissionStore);
        yield return new SetContentServer("set-columns-order", PathMappings.ColumnsOrder, FileMode.Create,
            Privilege.Edit, accessControl, permissionStore, Logger);
        yield return GetContentServer<ValidPath>.RequiresServerAndItemAccess("get-columns-order",
            PathMappings.ColumnsOrder, false, accessControl, permissionStore);
        // The move exchange gets both the config and logs mappings.
        yield return new MoveExtractionServer(Logger, "move-extraction", PathMappings.Config,
            PathMappings.Logs, accessControl,
            permissionStore);
        // Unlike the others, no exchange name is passed here; it works over the General and Cache
        // mappings.
        yield return ClearResultCacheServer.RequiresServerAndItemAccess(Logger, PathMappings.General,
            PathMappings.Cache,
            accessControl,
            permissionStore);
    }
}
