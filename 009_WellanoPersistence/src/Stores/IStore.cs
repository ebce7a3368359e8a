using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using Wellano.Json;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.Stores
{
    /// <summary>
    /// Interface for getting or setting instances
    /// which are deserialized from and serialized into
    /// a store.
    /// </summary>
    public interface IStore<in T> where T: IJsonSerializable
    {
        /// <summary>
        /// Writes `instance` into store.
        /// </summary>
        Task PutAsync(
            FileMode fileMode,
            T instance,
            CancellationToken cancellationToken);

        /// <summary>
        /// Gets serialized state of `instance` from store
        /// and deserializes it.
        /// </summary>
        Task GetAsync(T instance, CancellationToken cancellationToken);

        /// <summary>
        /// Same as GetAsync, but returns false when nothing is stored instead of failing, leaving
        /// the instance unchanged in that case.
        /// </summary>
        Task<bool> TryGetAsync(T instance, CancellationToken cancellationToken);

        /// <summary>
        /// Tries to get serialized state of `instance`
        /// from store and deserializes it. If it does not exist,
        /// creates it and uses this instance.
        /// </summary>
        Task GetOrCreateAsync(T instance, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Putting, getting and removing named generalized instances (may be of dynamic type).
    /// </summary>
    public interface IStoreGeneral<T> : IStoreNames
    {
        /// <summary>
        /// Reads the entry with the given name as a general instance whose concrete type may only
        /// be known at run time; valid names are those listed by Names.
        /// </summary>
        Task<T> ReadGeneralAsync(ValidPath name, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Interface for putting, getting and removing text from a data store.
    /// </summary>
    public interface ITextStore
    {
        /// <summary>
        /// Puts all given text into a store, actually overwriting
        /// file contents as preferred.
        /// </summary>
        Task PutAllTextAsync(FileMode fileMode, string text, CancellationToken cancellationToken);

        /// <summary>
        /// Gets all text from a store.
        /// </summary>
        Task<string> GetAllTextAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Tries to get all text from the store,
        /// actually an empty string in the case the file is missing.
        /// </summary>
        Task<string> TryGetAllTextAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Tries to get all text from the store,
        /// uses given text in the case it is missing.
        /// </summary>
        Task<string> GetOrCreateAllTextAsync(string text, CancellationToken cancellationToken);

        /// <summary>
        /// Enumerates all the chunks of this storage in order.
        /// </summary>
        IEnumerable<Task<System.ArraySegment<byte>>> GetChunksAsync(CancellationToken cancellationToken);
    }

    /// <summary>
    /// Interface for putting, getting and removing named strings from a data store.
    /// </summary>
    public interface IStoreNames
    {
        /// <summary>
        /// Enumerates the names of all entries currently held in the store; each one is a valid
        /// path that can be passed to ReadGeneralAsync.
        /// </summary>
        IEnumerable<ValidPath> Names();
    }
}
