namespace Wellano.Persistence.Cleanup;

/// <summary>
/// An interface for a provider that returns the time a server instance was started.
/// </summary>
public interface IServerStartTimeProvider
{
    /// <summary>
    /// Returns the time the server instance was started.
    /// </summary>
    DateTime? GetStartedAt();
}
