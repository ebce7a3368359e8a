using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using Wellano.Persistence.Core;
using Wellano.Json;

namespace Wellano.Persistence.Stores
{
    /// <summary>
    /// Interface for getting, setting and listing
    /// named instances which are deserialized from
    /// and serialized into a store.
    /// </summary>
    public interface INamedStore<TPath, in T> :
        INamedTextStore<TPath>,
        IReadOnlyNamedStore<TPath, T>
        where TPath : ValidPathBase, new()
        where T : IJsonSerializable
    {
        /// <summary>
        /// Serializes the instance as JSON and writes it under the given path; the file mode
        /// decides whether an existing file is created, replaced or appended to.
        /// </summary>
        Task PutAsync(TPath path, System.IO.FileMode fileMode, T instance, CancellationToken cancellationToken);
        /// <summary>
        /// Removes the content stored under the given path.
        /// </summary>
        Task DeleteAsync(TPath path, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Store which represents a directory structure with potentially
    /// nested directories which represent objects that can de serialized and deserialized.
    /// The object names are represented by the file name and maybe one or more levels of parent directories,
    /// e.g. `<users-dir>/name/settings.json` may be used to contain all settings of a certain user.
    /// Notable difference to IStore: Here, content can be listed.
    /// and empty paths are not allowed, but the named store can also be used to list all nested directories.
    /// For a type safe mapping of a store to a certain content type and file format,
    /// you may use a generated `PathMapping` class.
    /// </summary>
    public interface IReadOnlyNamedStore<in TPath, in T>
        where TPath : ValidPathBase
        where T : IJsonSerializable
    {
        /// <summary>
        /// Reads the JSON stored under the given path into the supplied instance, so the caller
        /// owns and creates the object that is filled.
        /// </summary>
        Task GetAsync(TPath path, T instance, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Interface for putting, getting and removing text content by name from a data store.
    /// </summary>
    public interface INamedTextStore<TPath> where TPath : ValidPathBase
    {
        /// <summary>
        /// Writes raw text under the given path, with the file mode choosing create, overwrite or
        /// append behaviour.
        /// </summary>
        Task PutAllTextAsync(TPath path, FileMode fileMode, string text, CancellationToken cancellationToken);
        /// <summary>
        /// Reads all text stored under the given path.
        /// </summary>
        Task<string> GetAllTextAsync(TPath path, CancellationToken cancellationToken);
        /// <summary>
        /// Like GetAllTextAsync, but for a missing entry it returns a fallback value instead of
        /// failing.
        /// </summary>
        Task<string> TryGetAllTextAsync(TPath path, CancellationToken cancellationToken);

        /// <summary>
        /// Enumerates all names which are directly accessible,
        /// so it does not list nested paths which are deeper than one level down.
        /// </summary>
        IEnumerable<TPath> ListNames();

        /// <summary>
        /// Enumerates all nested names which are accessible through this recursively,
        /// so it does not only return names directly accessible, but also all files and
        /// subdirectories recursively which can be mapped to a valid path.
        /// </summary>
        IEnumerable<TPath> ListNamesRecursive();
    }
}
