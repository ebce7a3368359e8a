using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Connections;
using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Runtime.Core;
using Wellano.Server.Common;
using System.Runtime.CompilerServices;
using Wellano.Licensing;

namespace Wellano.Runtime;


/// <summary>
/// Convenience extension methods on <see cref="IEnvironment"/>.
/// Intentionally lean: only adds small value-adds that are not covered by lower-level helpers.
/// </summary>
public static class RuntimeEnvironmentExtensions
{
    /// <summary>
    /// The license is filled in place by the store's GetAsync rather than returned by it, so a
    /// fresh instance is passed in and then handed back.
    /// </summary>
    public static async Task<ProductLicense> LoadLicenseAsync<TSelf>(this TSelf self, CancellationToken cancellationToken)
    where TSelf : ILicenseProvider
    {
        var l = new ProductLicense();
        await self.Licenses().GetAsync(l, cancellationToken);
        return l;
    }

    /// <summary>
    /// Enumerate names for a store capability and filter by access control when provided.
    /// </summary>
    public static IAsyncEnumerable<ValidPath> NamesAsync<TStore>(
        this TStore self,
        IAccessControl? accessControl,
        CancellationToken cancellationToken)
        where TStore :
            IStoreNames,
            IReadOnlyPermissions
    {
        // A null access control means no filtering: every name in the store is listed, and the
        // permissions store is never consulted.
        return accessControl is not null
            ? accessControl.NameIfAllowedAsync(Privilege.Read, self.Names(), self.Permissions(), cancellationToken)
            : self.Names().AsAsyncEnumerable();
    }

    // Domain helpers at Environment level (no extra classes needed)

    /// <summary>
    /// Check if the user has the (server/folder/item) privilege for an extraction.
    /// </summary>
    public static async Task<bool> AuthorizeExtractionAsync<TEnv>(this TEnv self, ValidPath name,
                                                                  CancellationToken cancellationToken)
        where TEnv : IUserContextProvider, IExtractionProvider
    {
        // A null user context grants access outright; otherwise both the server privilege and the
        // item's Read privilege must hold.
        var ac = self.UserContext();
        return ac is null ||
               await ac.HasServerAndItemPrivilegeAsync(Privilege.Read, name, self.Extractions().Permissions(),
                                                       cancellationToken) is not Privilege.None;
    }

    /// <summary>
    /// Lists all extraction stores names, filtering by access control if defined.
    /// </summary>
    public static IAsyncEnumerable<ValidPath> ExtractionNamesAsync<TEnv>(this TEnv self,
                                                                         CancellationToken cancellationToken)
        where TEnv : IUserContextProvider, IExtractionProvider
        => self.Extractions().NamesAsync(self.UserContext(), cancellationToken);

    /// <summary>
    /// Lists all connections stores names, filtering by access control if defined.
    /// </summary>
    public static IAsyncEnumerable<ValidPath> ConnectionNamesAsync<TEnv>(this TEnv self,
                                                                         CancellationToken cancellationToken)
        where TEnv : IConnectionProvider, IUserContextProvider
        => self.Connections().NamesAsync(self.UserContext(), cancellationToken);

    /// <summary>
    /// Names come through the same access filter as NamesAsync, so only readable items are loaded.
    /// Each item is awaited before the next name is fetched, giving one read at a time in name
    /// order.
    /// </summary>
    public async static IAsyncEnumerable<Resource<ValidPath, TItem>> GeneralsAsync<T, TItem>
        (this T self, IAccessControl? accessControl, [EnumeratorCancellation] CancellationToken cancellationToken)
        where T : IStoreGeneral<TItem>,
        IReadOnlyPermissions
        where TItem : class, IJsonSerializable
    {
        await foreach (var name in self.NamesAsync(accessControl, cancellationToken))
        {
            // The read is started here and awaited in the yield, so a failing read ends the whole
            // enumeration with that exception.
            var item = self.ReadGeneralAsync(name, cancellationToken);
            yield return name.WithContent(await item);
        }
    }

    /// <summary>
    /// Streams all extractions from the store without building a task array.
    /// </summary>
    public static IAsyncEnumerable<Resource<ValidPath, Persistence.Extraction>> LoadExtractionsAsync<TEnv>
        (this TEnv self, CancellationToken cancellationToken)
        where TEnv : IUserContextProvider, IExtractionProvider
        => self.Extractions().GeneralsAsync<IExtractionStores, Persistence.Extraction>(self.UserContext(), cancellationToken);

    /// <summary>
    /// Streams all connections from the store without building a task array.
    /// </summary>
    public static IAsyncEnumerable<Resource<ValidPath, ConnectionGeneral>> LoadConnectionsAsync<TEnv>
        (this TEnv self, CancellationToken cancellationToken)
        where TEnv : IUserContextProvider, IConnectionProvider
        => self.Connections().GeneralsAsync<IConnectionStores, ConnectionGeneral>(self.UserContext(), cancellationToken);

    /// <summary>
    /// Reads the extraction's definition JSON through ReadDefinitionAsync and deserializes it into definition.
    /// </summary>
    /// <param name="definition">Receives the deserialized definition.</param>
    public static Task LoadExtractionDefinitionAsync
        (this IExtractionProvider self, ValidPath name, IExtractionDefinition definition, CancellationToken cancellationToken)
        => self.Extractions().ReadDefinitionAsync(name, definition, cancellationToken);

    /// <summary>
    /// A missing user context skips the check and returns a completed task, so the assertion only
    /// throws when a context exists and denies the privilege.
    /// </summary>
    public static Task AssertServerPrivilegeAsync
        (this IUserContextProvider self, Privilege p, CancellationToken cancellationToken)
    {
        var ac = self.UserContext();
        return ac?.AssertServerPrivilegeAsync(p, cancellationToken) ?? Task.CompletedTask;
    }

    /// <summary>
    /// Same rule as the server-only check: with no user context nothing is checked, otherwise the
    /// item's permissions are read from the given store.
    /// </summary>
    public static Task AssertServerAndItemPrivilegeAsync
        (this IUserContextProvider self, Privilege p, ValidPath name, IReadOnlyNamedStore<ValidPath, Permission> store,
         CancellationToken cancellationToken)
    {
        var ac = self.UserContext();
        return ac?.AssertServerAndItemPrivilegeAsync(p, name, store, cancellationToken) ?? Task.CompletedTask;
    }
}
