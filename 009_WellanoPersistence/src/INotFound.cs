using Wellano.Persistence.Error;

namespace Wellano.Persistence;

/// <summary>
/// An interface for generating a not found exception.
/// </summary>
public interface INotFound
{
    /// <summary>
    /// Creates a not found exception.
    /// </summary>
    /// <param name="inner">The inner exception.</param>
    static abstract NotFoundException NotFound(Exception? inner);
}
