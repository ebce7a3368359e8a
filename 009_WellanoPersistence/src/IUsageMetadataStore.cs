using Wellano.Persistence.Infos;

namespace Wellano.Persistence;

/// <summary>
/// A store for usage metadata.
/// </summary>
public interface IUsageMetadataStore
{
    /// <summary>
    /// Retrieves an existing usage metadata asynchronously by OSDI or creates one if not found.
    /// </summary>
    /// <param name="metadata">The metadata containing OSDI details.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    Task GetOrCreateAsync(UsageSystemMetadata metadata, CancellationToken cancellationToken);
    
    /// <summary>
    /// Stores the specified usage metadata asynchronously.
    /// </summary>
    /// <param name="metadata">The metadata to store.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    Task StoreAsync(UsageSystemMetadata metadata, CancellationToken cancellationToken);
}
