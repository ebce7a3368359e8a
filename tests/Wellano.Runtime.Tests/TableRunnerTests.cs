using System.Text;
using Tests.Core.Builder;
using Tests.Core.Error;
using Tests.Core.Stores;
using Wellano.Extractors.Common;
using Wellano.Extractors.Common.TestDoubles;
using Wellano.Json;
using Wellano.Licensing;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Runtime.Core;
using Wellano.Runtime.ResultTableExtraction;
using Wellano.Runtime.TeltaRa;

namespace Wellano.Runtime.Tests;

public class TableRunnerTests
{
    [Fact]
    public async Task RfcReadTableRowsAreWrittenToTheCsvDestination()
    {
        var (name, sap, csv) = (ValidPath.FromRawName("t001"), ValidPath.FromRawName("sap"), ValidPath.FromRawName("csv"));
        var env = new TestPersistenceBuilder(LicenseProduct.XU)
            .WithConnections([
                (sap, c => c.WithGeneral(g => g.ConnectionType = ConnectionType.Sap).WithConnectionDefinition(TestEnvironmentHelper.DefaultLoader)),
                (csv, c => c.WithGeneral(g => g.ConnectionType = ConnectionType.SapCsvExtract).WithConnectionDefinition(TestEnvironmentHelper.DefaultLoader))])
            .WithExtractions([(name, e => e
                .WithGeneral(g => (g.Type, g.Source, g.Destination, g.CacheEnabled) = (ExtractionType.Table, sap, csv, false))
                .WithSourceDefinition(d => JsonReader.ReadJson(d, """
                    { "tables": [ { "name": "T001", "fields": [ { "name": "BUKRS", "abapType": "Char", "length": 4, "isSelected": true },
                      { "name": "ORT01", "abapType": "Char", "length": 25, "isSelected": true } ] } ] }
                    """)))])
            .BuildAuthenticated(null!);
        var connection = new FakeR3Connection();
        connection.Handlers.Add(f =>
        {
            foreach (var row in new[] { "1000Hamburg", "2000Berlin" })
                f.Tables["DATA"].AddRow()["WA"] = Encoding.Unicode.GetBytes(row.PadRight(29));
        });
        var jobs = new ExtractionJobBuilder(env);
        jobs.WithExtractionName(name);
        jobs.WithConnection(connection);
        var job = await jobs.BuildJobAsync(default);
        var logger = await new TeltaRa.TeltaRa(null, null!, null!, null!).StartRunLoggerAsync(env, name, new DummyExtractionLock(), default);

        var runtime = new ExtractionRuntime<AuthenticatedEnvironment>(new ResultTableExecutor<AuthenticatedEnvironment>(), null!);
        var output = new MemoryStream();
        // Disposing the handle ends the run, which the state and connection checks below depend
        // on.
        await using (var handle = await runtime.StartRunAsync(env, job, logger, default))
            await handle.WriteToDestinationAsync(output);

        // Carriage returns are dropped so the check holds whichever line ending the writer uses.
        Assert.Equal("1000,Hamburg\n2000,Berlin\n", Encoding.UTF8.GetString(output.ToArray()).Replace("\r", ""));
        Assert.Equal(RunState.FinishedNoErrors, logger.Stats.Content.State);
        // The run must close the connection it was given once it finishes.
        Assert.False(connection.IsOpen);
    }

    [Fact]
    public async Task ARunThatCannotStartOnABrokenDriveReleasesTheExtractionLock()
    {
        var registry = new ExtractionRegistry();

        await Assert.ThrowsAnyAsync<Exception>(() => new TeltaRa.TeltaRa(null, null!, null!, null!)
            .StartRunLoggerAsync(new BrokenDrive(), ValidPath.FromRawName("t001"), registry, default));

        // Had the failed start kept the lock, this acquire would wait forever. The five-second
        // race turns that into a failed assertion instead of a hung test.
        var next = registry.AcquireAsync(default);
        Assert.Same(next, await Task.WhenAny(next, Task.Delay(5000)));
        (await next).Dispose();
    }

    /// <summary>
    /// Logs go to a dummy; the statistics store is the part expected to fail.
    /// </summary>
    private sealed class BrokenDrive : ILogProvider, IStatisticsProvider
    {
        public ILog Log() => new LogDummy();

        public IStatisticsStore Statistics() => new BrokenDriveStatisticsStore();
    }
}
