using System.IO;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.PathMappings;

/// <summary>
/// An <see cref="IPathMapping" /> that also allows moving directories
/// that are handled by the wrapped <see cref="ITransactionalStore" />.
/// </summary>
public interface IDirectoryPathMapping : IPathMapping<ValidPath>
{
    /// <summary>
    /// Moves an entity from one path to another.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    void MoveEntity(ValidPath source, ValidPath target);
    
    /// <summary>
    /// Moves a directory and all nested items from one path to another.
    /// This operation is only supported for <see cref="DirectoryPath" /> and <see cref="ProjectPath" />.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <exception cref="IOException">If the directories variables are recursive.</exception>
    void MoveSubdirectory(ValidPath source, ValidPath target);
}
