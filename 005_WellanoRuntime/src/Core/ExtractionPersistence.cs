/*
 * Keeps every part of an extraction under one ValidPath name, spread over six named stores: the
 * general record, source definition, destination settings, primary-key transform, column order and
 * permissions. A directory mapping holds the extraction's folder. Creating writes only the first
 * three stores, and the other reads fall back to defaults or empty objects when nothing was
 * stored. Deleting clears all six stores before removing the directory. Names are listed from the
 * general store alone, so an entry counts as an extraction once its general record exists.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Connections;
using Wellano.Extractors.Common;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Runtime.Conversion;

namespace Wellano.Runtime.Core
{
    public sealed class ExtractionPersistence :
        IExtractionStores,
        IExtractionReadOnlyStores,
        IStoreGeneral<Extraction>,
        IStoreNames,
        IReadOnlyPermissions
    {
        private INamedStore<ValidPath, Permission> Permission { get; init; }
        private INamedStore<ValidPath, Extraction> General { get; init; }
        private INamedStore<ValidPath, DestinationSettingsBase> Destination { get; init; }
        private INamedStore<ValidPath, IExtractionDefinition> Source { get; init; }
        private INamedStore<ValidPath, PrimaryKeyTransform> PrimaryKey { get; init; }
        private INamedStore<ValidPath, ColumnsOrderSettings> ColumnOrder { get; init; }

        /// <summary>
        /// Folder mapping for extractions; only DeleteAsync uses it, to remove the named directory
        /// after the stores are cleared.
        /// </summary>
        private readonly DirectoryPathMapping rootDir;

        public ExtractionPersistence(DirectoryPathMapping extractionDir,
            INamedStore<ValidPath, Extraction> general,
            INamedStore<ValidPath, DestinationSettingsBase> destination,
            INamedStore<ValidPath, IExtractionDefinition> source,
            INamedStore<ValidPath, PrimaryKeyTransform> primaryKey,
            INamedStore<ValidPath, ColumnsOrderSettings> columnOrder,
            INamedStore<ValidPath, Permission> permission)
        {
            rootDir = extractionDir;
            Permission = permission;
            General = general;
            Destination = destination;
            Source = source;
            PrimaryKey = primaryKey;
            ColumnOrder = columnOrder;
        }

        public IEnumerable<ValidPath> Names()
        {
            return General.ListNamesRecursive();
        }

        public async Task CreateAsync<TDefinition>(
            ValidPath name,
            Extraction extraction,
            TDefinition definition,
            DestinationSettingsBase settings,
            CancellationToken cancellationToken)
            where TDefinition : IExtractionDefinition
        {
            // Each put uses FileMode.CreateNew, in the order general, source, destination. Nothing
            // here undoes an earlier put if a later one throws, so a failure can leave a partial
            // extraction whose name already shows in Names().
            await General.PutAsync(name, FileMode.CreateNew, extraction, cancellationToken);
            await Source.PutAsync(name, FileMode.CreateNew, definition, cancellationToken);
            await Destination.PutAsync(name, FileMode.CreateNew, settings, cancellationToken);
        }

        public Task<Extraction> ReadGeneralAsync(ValidPath name, CancellationToken cancellationToken)
        {
            return General.ReadAsync(name, cancellationToken);
        }

        /// <summary>
        /// Fills the caller's definition object in place rather than returning one. A missing file
        /// or directory becomes an extraction-definition not-found error, while other IOExceptions
        /// pass through unchanged.
        /// </summary>
        public async Task ReadDefinitionAsync(ValidPath name, IExtractionDefinition definition, CancellationToken cancellationToken)
        {
            try
            {
                await Source.GetAsync(name, definition, cancellationToken);
            }
            catch (IOException ex)
                when ((ex is DirectoryNotFoundException) || (ex is FileNotFoundException))
            {
                throw Persistence.Error.NotFoundException.ExtractionDefinitionNotFound(ex);
            }
        }

        public Task<PrimaryKeyTransform> ReadPrimaryKeysAsync(ValidPath name, CancellationToken cancellationToken)
        {
            return PrimaryKey.ReadOrDefaultAsync(name, cancellationToken);
        }

        public Task<DestinationSettingsBase> ReadDestinationSettingsAsync(
            ValidPath name,
            DestinationSettingsBase settings,
            CancellationToken cancellationToken)
        {
            return Destination.ReadOrDefaultAsync(name, settings, cancellationToken);
        }

        public async Task<ColumnsOrderSettings> ReadColumnOrderAsync(ValidPath name, CancellationToken cancellationToken)
        {
            // Starts from empty settings so that a missing column-order file simply yields this
            // object. Only FileNotFoundException is swallowed; other errors propagate.
            var order = new ColumnsOrderSettings();

            try
            {
                await ColumnOrder.GetAsync(name, order, cancellationToken);
            }
            catch (FileNotFoundException)
            { }

            return order;
        }

        public async Task DeleteAsync(ValidPath name, CancellationToken cancellationToken)
        {
            // Stores are cleared one by one and the directory last. If any delete throws, the
            // later stores and the directory are left as they were.
            await General.DeleteAsync(name, cancellationToken);
            await Source.DeleteAsync(name, cancellationToken);
            await Destination.DeleteAsync(name, cancellationToken);
            await PrimaryKey.DeleteAsync(name, cancellationToken);
            await ColumnOrder.DeleteAsync(name, cancellationToken);
            await Permission.DeleteAsync(name, cancellationToken);

            rootDir.Delete(name);
        }

        /// <summary>
        /// Exposes the permission store only through the read-only interface.
        /// </summary>
        public IReadOnlyNamedStore<ValidPath, Permission> Permissions()
        {
            return Permission;
        }
    }
}
