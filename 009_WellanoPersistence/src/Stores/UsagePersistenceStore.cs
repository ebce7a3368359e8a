/*
 * Stores JSON objects under ValidLogPath names and creates the mapping's base directory at
 * construction, so writes into that directory find it present.
 */
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Wellano.Persistence.Stores;

public class UsagePersistenceStore<T> : NamedJsonStore<ValidLogPath, T> where T : IJsonSerializable
{
    public UsagePersistenceStore(ILog logger, PathMapping<ValidLogPath> pathMapping) : base(in logger, in pathMapping)
    {
        if (!Directory.Exists(this.PathMapping.BaseDirectory))
        {
            Directory.CreateDirectory(this.PathMapping.BaseDirectory);
        }
    }

    public void Delete(ValidLogPath path)
    {
        // Same synchronous deletion as DeleteAsync, without a task.
        PathMapping.Delete(path);
    }
}
