/*
 * Helpers on any extraction provider that work through its Extractions() store. One registers a
 * new extraction from a name, source, destination, definition and settings. The other counts the
 * extraction names that store lists.
 */
using Wellano.Connections;
using Wellano.Extractors.Common;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Runtime.Core
{
    public static class EnvironmentExtensions
    {
        public static Task CreateExtractionAsync<TSelf, TDefinition>(this TSelf self,
            ValidPath name, ValidPath source, ValidPath destination, TDefinition definition,
            DestinationSettingsBase settings,
            CancellationToken cancellationToken)
            where TSelf : IExtractionProvider
            where TDefinition : IRfcExtractionDefinition
        {
            // The record is always marked as a Table extraction, whatever the definition type is;
            // the definition itself travels separately to CreateAsync.
            var ext = new Extraction
            {
                Source = source,
                Destination = destination,
                Type = ExtractionType.Table
            };

            return self.Extractions().CreateAsync(name, ext, definition, settings, cancellationToken);
        }

        public static uint CountExtractions<TSelf>(this TSelf self) where TSelf : IExtractionProvider
        {
            return checked((uint)self.Extractions().Names().Count());
        }
    }
}
