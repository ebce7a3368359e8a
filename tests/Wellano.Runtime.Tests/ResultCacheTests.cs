using Wellano.Extractors.Common;
using Wellano.Extractors.Common.TestDoubles;
using Wellano.Extractors.Conversion;
using Wellano.Logging;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Runtime.ResultCache;

namespace Wellano.Runtime.Tests;

public class ResultCacheTests
{
    [Fact]
    public async Task EntriesAreWrittenReadBackAndCleanedUp()
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        var mappings = new ResultCachePathMappings(root);
        var cache = new ResultCache.ResultCache(mappings, TimeSpan.FromHours(1));
        var converter = new ColumnNameConverter(null, '_', ColumnNameStyle.Code);
        var columns = new[] { ResultColumn.NewStringLengthMax(converter, "MATNR", "", "MARA", 18, true), ResultColumn.NewInt(converter, "COUNT", "", "MARA") };
        var log = new NullLogger();

        // The first request for a key gets an exclusive writer; once it is closed, the same key
        // comes back as a shared reader.
        var writer = Assert.IsType<ExclusiveWriteCacheHandle>(await cache.GetOrCreateAsync("MARA", DateTime.UtcNow, log, default));
        // The comma inside "M,2" and the null count check that separators in values and missing
        // numbers read back unchanged.
        await writer.InsertTableAsync(new StubResultTable([["M1", 3], ["M,2", null!]]), columns, default);
        await writer.CloseAsync();

        var reader = Assert.IsType<SharedCacheHandle>(await cache.GetOrCreateAsync("MARA", DateTime.UtcNow, log, default));
        await reader.LoadAsync();
        var table = await Assert.Single(reader.GetParts(columns, default));
        // The reader is disposed before the rows are read; the part it returned stays readable.
        reader.Dispose();
        var rows = Enumerable.Range(0, table.RowsCount).Select(i => { table.SelectedRowIndex = i; return (table.GetValue(0), table.GetValue(1)); });
        Assert.Equal([("M1", (object?)3), ("M,2", null)], rows);

        // A second cache with a zero lifetime treats every entry as expired, so Cleanup leaves no
        // entry directories behind.
        new ResultCache.ResultCache(mappings, TimeSpan.Zero).Cleanup(log.WithSource("test"));
        Assert.Empty(Directory.GetDirectories(mappings.CacheDirectory.BaseDirectory));
        Directory.Delete(root, true);
    }
}
