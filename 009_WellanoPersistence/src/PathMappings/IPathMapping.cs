using System.Collections.Generic;
using Wellano.Logging;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.PathMappings
{
    /// <summary>
    /// Contract for converting a given logical path into
    /// the path of the underlying file system.
    /// </summary>
    public interface IPathMapping<T>
        where T : ValidPathBase, new()
    {
        /// <summary>
        /// Base directory of the underlying file system.
        /// </summary>
        string BaseDirectory { get; }

        /// <summary>
        /// Gets all names accessible through this path mapping.
        /// </summary>
        IEnumerable<T> GetAllNames(ILog logger);

        /// <summary>
        /// Gets all names accessible through this path mapping
        /// and through all nested path mappings.
        /// </summary>
        IEnumerable<T> GetAllNamesRecursive(ILog logger);

        /// <summary>
        /// Converts a given valid path to a file system path.
        /// </summary>
        string ToPath(ValidPathBase path);

        /// <summary>
        /// Deletes the given name from the underlying file system.
        /// </summary>
        void Delete(T name);
    }
}
