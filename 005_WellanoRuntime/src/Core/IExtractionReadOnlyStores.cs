/*
 * Gives read-only access to stored extractions by path: general records, names and permissions,
 * plus readers for primary keys, column order, definition and destination settings.
 * ReadDefinitionAsync returns no value, so it works through the definition object the caller
 * passes in.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Runtime.Conversion;
using Wellano.Connections;
using Wellano.Extractors.Common;

namespace Wellano.Runtime.Core;

public interface IExtractionReadOnlyStores : IStoreGeneral<Extraction>, IStoreNames, IReadOnlyPermissions
{
    Task<PrimaryKeyTransform> ReadPrimaryKeysAsync(ValidPath name, CancellationToken cancellationToken);

    Task<ColumnsOrderSettings> ReadColumnOrderAsync(ValidPath name, CancellationToken cancellationToken);

    Task ReadDefinitionAsync(ValidPath name, IExtractionDefinition definition, CancellationToken cancellationToken);

    Task<DestinationSettingsBase> ReadDestinationSettingsAsync(ValidPath name, DestinationSettingsBase settings, CancellationToken cancellationToken);
}
