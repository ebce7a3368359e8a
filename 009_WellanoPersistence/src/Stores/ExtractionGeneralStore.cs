/*
 * Stores Extraction objects as JSON files named by ValidPath, inheriting all reading and writing
 * from NamedJsonStore.
 */
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Wellano.Persistence.Stores;

public class ExtractionGeneralStore : NamedJsonStore<ValidPath, Extraction>, IExtractionGeneralStore
{
    internal ExtractionGeneralStore(in ILog logger, in PathMapping<ValidPath> pathMapping) : base(in logger, in pathMapping)
    {
    }
}
