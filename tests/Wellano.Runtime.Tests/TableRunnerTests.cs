using System.Text;
using Wellano.Common.VersionHistory;
using Wellano.Connections;
using Wellano.Connections.Parameters;
using Wellano.Extractors.Common;
using Wellano.Extractors.Common.TestDoubles;
using Wellano.Extractors.Conversion;
using Wellano.Extractors.Table;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Infos;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Stores;
using Wellano.Runtime.Core;
using Wellano.Runtime.ResultTableExtraction;
using Wellano.Runtime.RunParameters;
using Wellano.Runtime.TeltaRa;

namespace Wellano.Runtime.Tests;

public class TableRunnerTests
{
    private sealed class Mappings(string dir) : ExtractionPathMappingsBase(dir, dir);

    private sealed class Settings : DestinationSettingsBase
    {
        public Settings() => InitSapDateConversion();
        protected override NameConverter? NameConverter => null;
        protected override string NameSuffix => "";
        protected override DateTime DateMinValid => DateTime.MinValue;
        protected override DateTime DateMaxValid => DateTime.MaxValue;
        protected override string DateFormat => "yyyyMMdd";
    }

    /// <summary>CSV destination: a header line, then a line per row.</summary>
    private sealed class CsvDestination(Stream stream) : IDestination
    {
        private readonly StreamWriter writer = new(stream);
        public int RowsCount { get; private set; }
        public void PrepareForResults(IList<ResultColumn> columns) => writer.WriteLine(string.Join(",", columns.Select(c => c.Name)));
        public void WriteResultTable(IResultTable table)
        {
            for (var i = 0; i < table.RowsCount; i++, RowsCount++)
            {
                table.SelectedRowIndex = i;
                writer.WriteLine(string.Join(",", Enumerable.Range(0, table.ColumnsCount).Select(table.GetValue)));
            }
        }
        public void CompleteResults(bool successful) => writer.Flush();
        public void Dispose() => writer.Dispose();
    }

    private sealed class CsvDefinition : JsonSerializableObject, IDestinationDefinition
    {
        public ConnectionType ConnectionType => ConnectionType.Undefined;
        public IDestinationTypeInfo DestinationInfo => null!;
        public IDestination NewDestination(DestinationSettingsBase settings, JobInfo jobInfo) => new CsvDestination(jobInfo.OutputStream);
        public DestinationSettingsBase NewSettings() => new Settings();
        public RunParameterCollection NewRunParameters() => throw new NotSupportedException();
        public ScalarRuntimeParameterSet RunParameters() => new();
        public void ApplyRuntimeParameters(IDestinationDefinition.TryGetParameterValue tryGetParameterValue) { }
    }

    [Fact]
    public async Task RfcReadTableRowsAreWrittenToTheCsvDestination()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var log = new NullLogger();
        var runtime = new RuntimeEnvironment(null!, null!, new StatisticsStore(log, new Mappings(dir)), null!, null!, null!, null!, null!, null, new ExtractionRegistry());
        var env = new AuthenticatedEnvironment(runtime, log, new VersionNumber("1.0.0.0"), null!);
        var name = ValidPath.FromRawName("t001");
        var connection = new FakeR3Connection();
        connection.Handlers.Add(f =>
        {
            foreach (var row in new[] { "1000Hamburg", "2000Berlin" })
                f.Tables["DATA"].AddRow()["WA"] = Encoding.Unicode.GetBytes(row.PadRight(29));
        });
        var job = new ExtractionJob(name.WithContent(new Extraction { Type = ExtractionType.Table }),
            name.WithContent<ValidPath, IConnectionDefinition>(new R3ConnectionDefinition()), new ParameterContext(), default, false, connection, null!, false);
        var definition = JsonReader.FromJson<TableExtractionDefinition>("""
            { "tables": [ { "name": "T001", "fields": [ { "name": "BUKRS", "abapType": "Char", "length": 4, "isSelected": true },
              { "name": "ORT01", "abapType": "Char", "length": 25, "isSelected": true } ] } ] }
            """);
        var destination = new CsvDefinition();
        var settings = new Settings();
        var conversion = Conversion.Conversion.New(definition, null, destination, settings, "t001", null);
        var info = new ExtractionInfo(name, DateTime.UtcNow, ExtractionType.Table, null, [], definition);
        var logger = await new TeltaRa.TeltaRa(null, null!, null!, null!).StartRunLoggerAsync(env, name, new ExtractionRegistry(), default);
        var run = new ExtractionRunContext<AuthenticatedEnvironment>(new ExtractionRuntime<AuthenticatedEnvironment>(null!, null!),
            job, logger, false, definition, conversion, info, destination, settings, env);

        var output = new MemoryStream();
        await using (var handle = await TableExtractionRunner.StartNoCacheAsync(run, default))
            await handle.WriteToDestinationAsync(output);

        Assert.Equal("BUKRS,ORT01\n1000,Hamburg\n2000,Berlin\n", Encoding.UTF8.GetString(output.ToArray()).Replace("\r", ""));
        Assert.Equal(RunState.FinishedNoErrors, logger.Stats.Content.State);
        Assert.False(connection.IsOpen);
    }
}
