using Wellano.Common.VersionHistory;
using Wellano.Licensing;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Infos;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.UsageData.Upload;

namespace Wellano.UsageData.Tests;

public class UsageDataWorkerTests
{
    /// <summary>An environment whose license cannot be had, so every collection round fails.</summary>
    private sealed class NoLicense(LogWithSource log) : ICollectionEnvironment
    {
        public LogWithSource Log() => log;
        public Task<ProductLicense> CollectProductLicenseAsync(CancellationToken c) => throw new InvalidOperationException("no license");
        public IAsyncEnumerable<RunUsageStatistics> CollectRunStatisticsAsync(UsageSystemMetadata m, DateTime createdAt, CancellationToken c) => throw new NotSupportedException();
        public Task<GeneralUsageStatistics> CollectEnvironmentStatisticsAsync(UsageDataSettings settings, CancellationToken c) => throw new NotSupportedException();
        public Task<VersionNumber> CollectCurrentVersionAsync(CancellationToken c) => throw new NotSupportedException();
    }

    [Fact]
    public async Task WorkerSignalsReadyAndStopsOnTheStopByte()
    {
        var dir = Directory.CreateTempSubdirectory("usage-").FullName;
        try
        {
            var logger = new LoggerCustom(_ => { });
            logger.Start(DateTime.UtcNow);
            ILog log = logger;
            var store = new UsagePersistenceStore<UsageStorageObject>(log, new FilePathMapping<ValidLogPath>(Path.Combine(dir, "data"), ".json", "*.json"));
            using var worker = new UsageDataWorker<UsageTimeProvider>(log.WithSource("usage"), store,
                new UsageMetadataStore(log, Path.Combine(dir, "metadata.json")), new NoneUsageUpload(), new NoLicense(log.WithSource("env")));
            var stdout = new MemoryStream();
            var run = worker.RunAsync(new MemoryStream([1, 2, 24]), stdout, Path.Combine(dir, "none", "settings.json"));
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(10_000)));
            await run;
            Assert.Equal(new byte[] { 6 }, stdout.ToArray());
            Assert.True(File.Exists(Path.Combine(dir, "metadata.json")));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
