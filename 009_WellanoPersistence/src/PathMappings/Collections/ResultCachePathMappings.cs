/*
 * Places the result cache in "resultCache" below the given root directory. Each entry name gets
 * its own subdirectory holding a "general.json", because Entry is built on the CacheDirectory
 * mapping.
 */
using System.IO;

using Wellano.Persistence.Core;

namespace Wellano.Persistence.PathMappings.Collections
{
    public class ResultCachePathMappings
    {
        public DirectoryPathMapping                         CacheDirectory  { get; }
        public FileInDirectoryPathMapping< ValidLogPath >   Entry           { get; }

        public ResultCachePathMappings(string rootDir)
        {
            var path = Path.Combine(rootDir, "resultCache");
            CacheDirectory = new(path);

            {
                var dir      = CacheDirectory;
                var fileName = "general.json";
                Entry        = new(dir, fileName);
            }
        }
    }
}
