/*
 * Checks where XuPathMappings places configuration files and logs below its base directory, and
 * that ConfigGeneralStore writes the RPC general settings to the path that ServerPathMappings
 * gives for "rpc" when both of its folders are the store's directory.
 */
using Wellano.Distillery.Common;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings.Collections;
using Xtract.Common;
using Xtract.Server.Persistence;

namespace Xtract.Tests;

public class PathMappingsTests
{
    [Fact]
    public void ConfigAndLogsLieUnderTheBaseFolder()
    {
        var b = XuPathMappings.BaseDirectory;
        var m = XuPathMappings.Current;
        Assert.Equal(Path.Combine(b, "config", "servers", "rpc", "general.json"), m.Rpc.General);
        Assert.Equal(Path.Combine(b, "config", "servers", "web", "permission.json"), m.Web.Permission);
        Assert.Equal(Path.Combine(b, "config", "extractions", "orders", "destination.json"), m.Extractions.Destination.ToPath(ValidPath.FromRawName("orders")));
        // The expected value ends in a directory separator, so the logs base directory must carry
        // a trailing one to match.
        Assert.Equal(Path.Combine(b, "logs", "extractions") + Path.DirectorySeparatorChar, m.Extractions.Logs.BaseDirectory);
    }

    [Fact]
    public void RpcSettingsAreKeptWhereTheRpcMappingPointsBelowTheConfigFolder()
    {
        var dir = Directory.CreateTempSubdirectory("xu-").FullName;
        try
        {
            var log = new LoggerCustom(_ => { });
            log.Start(DateTime.UtcNow);
            var store = new ConfigGeneralStore(dir, log);
            store.Put(new ConfigGeneralSettings { LogMaxAge = 7 });
            Assert.True(File.Exists(new ServerPathMappings("rpc", dir, dir).General));
            // Reading back through the same store shows that the LogMaxAge of 7 survived the
            // write.
            Assert.Equal(7, store.Get().LogMaxAge);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
