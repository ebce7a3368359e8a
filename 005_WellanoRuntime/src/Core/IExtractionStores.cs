/*
 * Adds writes to the read-only extraction stores: creating an extraction under a path from its
 * record, a typed definition and destination settings, and deleting by path.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence.Core;
using Wellano.Extractors.Common;
using Wellano.Persistence;
using Wellano.Connections;

namespace Wellano.Runtime.Core;

public interface IExtractionStores : IExtractionReadOnlyStores
{
    Task CreateAsync<TDefinition>(ValidPath name, Extraction extraction, TDefinition definition,
        DestinationSettingsBase settings, CancellationToken cancellationToken) where TDefinition : IExtractionDefinition;

    Task DeleteAsync(ValidPath name, CancellationToken cancellationToken);
}
