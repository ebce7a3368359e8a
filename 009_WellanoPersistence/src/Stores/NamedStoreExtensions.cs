/*
 * Reads named JSON objects from a store into either a given instance or a newly constructed one.
 * Every read goes through the general ReadAsync. Its orDefault flag decides whether a missing file
 * or directory is rethrown or ignored: ReadOrDefaultAsync sets the flag and plain ReadAsync does
 * not.
 */
using Wellano.Json;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.Stores;

public static class NamedStoreExtensions
{
    public static Task<T> ReadAsync<T>(this IReadOnlyNamedStore<ValidPath, T> self, ValidPath name,
        CancellationToken cancellationToken)
        where T : class, IJsonSerializable, INotFound, new()
    {
        // The instance comes from the parameterless constructor and is returned after GetAsync
        // fills it.
        var item = new T();
        return self.ReadAsync(name, item, cancellationToken, false);
    }

    public static Task<T> ReadOrDefaultAsync<TPath, T>(this IReadOnlyNamedStore<TPath, T> self, TPath name, T item,
        CancellationToken cancellationToken)
        where T : class, IJsonSerializable, INotFound
        where TPath : ValidPathBase
    {
        return self.ReadAsync(name, item, cancellationToken, true);
    }

    public static Task<T> ReadOrDefaultAsync<TPath, T>(this IReadOnlyNamedStore<TPath, T> self, TPath name,
        CancellationToken cancellationToken)
        where T : class, IJsonSerializable, INotFound, new()
        where TPath : ValidPathBase
    {
        var item = new T();
        return self.ReadAsync(name, item, cancellationToken, true);
    }

    public static async Task<T> ReadAsync<TSelf, TPath, T>(this TSelf self, TPath name, T item,
        CancellationToken cancellationToken, bool orDefault = false)
        where TSelf : IReadOnlyNamedStore<TPath, T>
        where TPath : ValidPathBase
        where T : class, IJsonSerializable, INotFound
    {
        try
        {
            await self.GetAsync(name, item, cancellationToken);
        }
        catch (FileNotFoundException)
        {
            // With orDefault set, the item is returned as it was passed in. For the overload
            // without an item argument, that is a freshly constructed T.
            if (!orDefault) throw;
        }
        catch (DirectoryNotFoundException)
        {
            if (!orDefault) throw;
        }

        return item;
    }

    public static async Task<bool> TryGetAsync<TPath, T>(this INamedStore<TPath, T> store, TPath path, T instance,
        CancellationToken cancellationToken)
        where T : IJsonSerializable
        where TPath : ValidPathBase, new()
    {
        try
        {
            await store.GetAsync(path, instance, cancellationToken);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
