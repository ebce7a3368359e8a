/*
 * Tests the usage data worker against a temporary directory that holds a file-based usage store
 * and a metadata file. The constructor builds a persistence environment with one SAP connection,
 * one table extraction and three runs placed around a fixed instant, then wires the worker to it
 * with a no-op upload. Two tests drive RunAsync through stdin/stdout streams and a stop byte. The
 * other two call CollectAsync, CleanupAsync and ExecuteCollectionProcessAsync directly against the
 * metadata. Dispose stops the worker and then retries deleting the directory.
 */
using System.IO.Pipes;
using Tests.Core.Builder;
using Tests.Core.Stores;
using Wellano.Common.VersionHistory;
using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Licensing;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Extensions;
using Wellano.Persistence.Infos;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.UsageData.Upload;

namespace Wellano.UsageData.Tests;

public sealed class UsageDataWorkerTests : IDisposable
{
    /// <summary>
    /// The fixed instant that the builder's run times and the assertions are both measured from.
    /// </summary>
    private static readonly DateTime Now = new(2020, 3, 10, 12, 0, 0, DateTimeKind.Utc);
    private static readonly ValidPath T001 = ValidPath.FromRawName("t001"), Sap = ValidPath.FromRawName("sap");
    /// <summary>
    /// Each test instance gets its own directory, so snapshots and metadata never leak between
    /// tests.
    /// </summary>
    private readonly string dir = Directory.CreateTempSubdirectory("usage-").FullName;
    private readonly ILog log = new LogDummy();
    private readonly UsagePersistenceStore<UsageStorageObject> store;
    private readonly UsageDataWorker<UsageTimeProvider> worker;

    public UsageDataWorkerTests()
    {
        store = new UsagePersistenceStore<UsageStorageObject>(log, new FilePathMapping<ValidLogPath>(Path.Combine(dir, "data"), ".json", "*.json"));
        // Every run lasts three seconds, and the 2 passed here is the RowsCount the collection
        // test reads back.
        RunStatistics Run(DateTime at, RunState state) => new(at, state, TimeSpan.FromSeconds(3), 2, 1, null, T001, null, Sap, null, "42");
        // With LastUpdate one day before Now, the run two days back is older than the last
        // collection, the finished run two hours back should be reported, and the running one an
        // hour back should be held as unfinished.
        var env = new TestPersistenceBuilder(LicenseProduct.XU)
            .WithConnections([(Sap, c => c.WithGeneral(g => g.ConnectionType = ConnectionType.Sap))])
            .WithExtractions([(T001, e => e
                .WithGeneral(g => (g.Type, g.Source) = (ExtractionType.Table, Sap))
                .WithSourceDefinition(d => JsonReader.ReadJson(d, """{ "tables": [ { "name": "T001" } ] }""")))])
            .WithRuns([(T001, r => r
                .WithEntry(Now.AddDays(-2), Run(Now.AddDays(-2), RunState.FinishedNoErrors), "")
                .WithEntry(Now.AddHours(-2), Run(Now.AddHours(-2), RunState.FinishedNoErrors), "")
                .WithEntry(Now.AddHours(-1), Run(Now.AddHours(-1), RunState.Running), ""))])
            .Build();
        worker = new UsageDataWorker<UsageTimeProvider>(log.WithSource("usage"), store, new UsageMetadataStore(log, Path.Combine(dir, "metadata.json")),
            new NoneUsageUpload(), new CollectionEnvironment<Runtime.RuntimeEnvironment>(log, new VersionNumber("1.2.3.4"), env));
    }

    public void Dispose()
    {
        worker.Dispose();
        // After the stop byte the worker's collection round may still be writing; it ends soon after.
        for (var i = 0; ; i++)
        {
            try { Directory.Delete(dir, true); break; }
            catch (IOException) when (i < 50) { Thread.Sleep(100); }
        }
    }

    [Fact]
    public async Task WorkerSignalsReadyAndStopsOnTheStopByte()
    {
        var stdout = new MemoryStream();
        // The settings path lies under a directory that does not exist, and the input stream ends
        // after the stop byte 24.
        var run = worker.RunAsync(new MemoryStream([1, 2, 24]), stdout, Path.Combine(dir, "none", "settings.json"));
        // Racing against a ten-second delay keeps a hung worker from blocking the test;
        // Assert.Same fails if the delay wins.
        Assert.Same(run, await Task.WhenAny(run, Task.Delay(10_000)));
        await run;
        // Exactly one byte, 6, is expected on stdout.
        Assert.Equal(new byte[] { 6 }, stdout.ToArray());
        Assert.True(File.Exists(Path.Combine(dir, "metadata.json")));
    }

    [Fact]
    public async Task WorkerCollectsOnceAndWaitsForTheNextRoundUntilTheStopByte()
    {
        // Unlike a MemoryStream, the pipe keeps stdin open until the parent writes, so the worker
        // stays in its wait between rounds.
        using var parent = new AnonymousPipeServerStream(PipeDirection.Out);
        using var stdin = new AnonymousPipeClientStream(PipeDirection.In, parent.ClientSafePipeHandle);
        // Task.Run keeps the worker's blocking pipe read off the test thread.
        var run = Task.Run(() => worker.RunAsync(stdin, new MemoryStream(), Path.Combine(dir, "settings.json")));
        string[] Snapshots() => Directory.Exists(Path.Combine(dir, "data")) ? Directory.GetFiles(Path.Combine(dir, "data"), "*.json", SearchOption.AllDirectories) : [];
        // Polls for up to ten seconds for the first snapshot, then waits another half second so
        // that an immediate second round would also show up.
        for (var i = 0; i < 100 && Snapshots().Length == 0; i++)
            await Task.Delay(100);
        await Task.Delay(500);
        var snapshots = Snapshots();

        parent.WriteByte(24);
        Assert.Same(run, await Task.WhenAny(run, Task.Delay(10_000)));
        await run;
        Assert.Single(snapshots);
    }

    [Fact]
    public async Task FinishedRunsSinceTheLastCollectionAreStoredUnfinishedOnesKeptForLaterAndOldSnapshotsCleanedUp()
    {
        var metadata = new UsageSystemMetadata { LastUpdate = Now.AddDays(-1) };

        // The result is nullable and is asserted non-null; it pairs the snapshot path with the
        // stored object.
        var (path, _) = (await worker.CollectAsync(new UsageDataSettings(), metadata, Now, default))!.Value;

        var stored = new UsageStorageObject();
        await store.GetAsync(path, stored, default);
        Assert.Equal(Now, path.GetUtcDateTime());
        Assert.Equal("1.2.3.4", stored.Version.ToString());
        var run = Assert.Single(stored.Runs);
        // The extraction name is expected in hashed form, not raw.
        Assert.Equal((Now.AddHours(-2), RunState.FinishedNoErrors, 2, T001.AsHashed()), (run.StartedAt, run.RunState, run.RowsCount, run.ExtractionName));
        Assert.Equal(ConnectionType.Sap, Assert.Single(stored.General.Connections).ConnectionType);
        Assert.Equal(["T001"], Assert.Single(stored.General.Extractions).SapObjectNames);
        Assert.Equal([T001.WithLog(Now.AddHours(-1))], metadata.UnfinishedRuns);

        // The snapshot is dated Now, in 2020, and a one-day limit is expected to delete it.
        await worker.CleanupAsync(TimeSpan.FromDays(1), default);
        Assert.False(File.Exists(store.PathMapping.ToPath(path)));
    }

    [Fact]
    public async Task ARoundMovesTheLastCollectionSoTheNextRoundDoesNotReportItsRunsAgain()
    {
        var metadata = new UsageSystemMetadata { LastUpdate = Now.AddDays(-1) };

        // A full round is expected to move the metadata forward, so collecting again at the real
        // clock reports none of the runs.
        await worker.ExecuteCollectionProcessAsync(new UsageDataSettings(), metadata, default);
        var (_, next) = (await worker.CollectAsync(new UsageDataSettings(), metadata, DateTime.UtcNow, default))!.Value;

        Assert.Empty(next.Runs);
    }
}
