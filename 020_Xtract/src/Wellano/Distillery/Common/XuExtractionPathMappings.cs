using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;

namespace Wellano.Distillery.Common;

/// <summary>
/// Manages all the path mappings related to a running extraction server.
/// </summary>
public class XuExtractionPathMappings : ExtractionPathMappingsBase
{
    public XuExtractionPathMappings(string baseDirectory, in string configDirectory, in string logsDirectory) :
        base(configDirectory, logsDirectory)
    {
        // Each per-extraction file sits in the config directory under a fixed name, keyed by
        // extraction name.
        Storage = new FileInDirectoryPathMapping<ValidPath>(Config, "config.xml");
        Destination = new FileInDirectoryPathMapping<ValidPath>(Config, "destination.json");
        PrimaryKeys = new FileInDirectoryPathMapping<ValidPath>(Config, "primary-keys.json");
        // The result cache is rooted at baseDirectory, not the config directory, so Clone and
        // Delete here never touch it.
        Cache = new ResultCachePathMappings(baseDirectory);
    }

    public FileInDirectoryPathMapping<ValidPath> Storage { get; }

    public FileInDirectoryPathMapping<ValidPath> Destination { get; }

    public FileInDirectoryPathMapping<ValidPath> PrimaryKeys { get; }

    public ResultCachePathMappings Cache { get; }

    /// <summary>Deletes a configuration.</summary>
    /// <param name="name">The name of the configuration.</param>
    /// <param name="logger">The logger.</param>
    public override void Delete(ValidPath name, in ILog logger)
    {
        // Extra files are deleted before the base removes the configuration itself.
        Storage.Delete(name);
        Destination.Delete(name);
        PrimaryKeys.Delete(name);
        base.Delete(name, logger);
    }

    /// <summary>Clones the specified configuration.</summary>
    /// <param name="existingName">The existing configuration name.</param>
    /// <param name="newName">The new configuration name.</param>
    public override void Clone(ValidPath existingName, ValidPath newName)
    {
        // The base clone runs first, and the extra files are then cloned into the new name.
        base.Clone(existingName, newName);
        Storage.Clone(existingName, newName, false);
        Destination.Clone(existingName, newName, false);
        PrimaryKeys.Clone(existingName, newName, false);
    }
}
