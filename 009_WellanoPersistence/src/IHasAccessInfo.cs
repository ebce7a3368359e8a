using Wellano.Persistence.Core;

namespace Wellano.Persistence;

/// <summary>
/// An interface for something that has information about its creation and change.
/// </summary>
public interface IHasAccessInfo
{
    /// <summary>
    /// Returns information about the creation of an entry.
    /// </summary>
    AccessInfo Created { get; }
    
    /// <summary>
    /// Returns information about the last change of an entry.
    /// </summary>
    AccessInfo LastChange { get; }
    
    /// <summary>
    /// Updates the access information with the provided details.
    /// </summary>
    /// <param name="dt">The date and time of the update.</param>
    /// <param name="user">The user who performed the update.</param>
    /// <param name="machine">The machine where the update occurred.</param>
    void UpdateAccess(DateTime dt, string user, string machine);
}
