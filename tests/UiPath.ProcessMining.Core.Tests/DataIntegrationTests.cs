/*
 * Covers three data-integration rules. The first is how an on-premises agent connection is
 * validated and in what order its faults are reported. The second is when an extraction record
 * turns into a job. The third is how an incremental mapping finds its timestamp field when both
 * the table and the field are renamed.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.ProcessMining.Core.Services.DataMapping;

namespace UiPath.ProcessMining.Core.Tests;

public class DataIntegrationTests
{
    /// <summary>
    /// Builds a connection with a successful status whose table count is the number of table names
    /// given; with no names, both the list and the count are empty.
    /// </summary>
    private static ConnectionDto Agent(ConnectionType type = ConnectionType.SqlServer, string name = "erp", string version = "0.0.1", params string[] tables) =>
        new(null, type, ConnectionStatus.Success, new ConnectionTablesDto(tables.Select(t => new ConnectionTableDto(t)), tables.Length), name, version);

    [Fact]
    public void Agent_connections_must_be_on_premises_named_recent_and_name_their_tables()
    {
        Agent(tables: "dbo.orders").Validate();
        // A connection with zero tables still passes, so table names are checked only when some
        // are given.
        Agent(ConnectionType.SapOnPrem, version: "1.2").Validate();

        // Each failure carries its message under the reason key of ErrorDetails.
        string Reason(ConnectionDto c) => Assert.Throws<InvalidConnectionException>(c.Validate).ErrorDetails["reason"];
        // The name is empty here too, yet the type fault is reported, so the type is checked
        // before the name. The next case likewise shows the name checked before the version.
        Assert.Equal("Must be an onprem connection type", Reason(Agent(ConnectionType.Source, name: "")));
        Assert.Equal("Must provide connection name", Reason(Agent(name: "", version: "x")));
        Assert.StartsWith("Version not supported", Reason(Agent(version: "0.0.0.9")));
        Assert.StartsWith("Version not supported", Reason(Agent(version: "latest")));
        // A single empty name among the tables fails the whole connection.
        Assert.Equal("Table name must be provided for tables", Reason(Agent(tables: ["dbo.orders", ""])));
    }

    [Fact]
    public void Extraction_record_becomes_a_job_only_with_parameters_and_destination()
    {
        var extraction = new Extraction
        {
            Id = ExtractionId.New(), StageId = StageId.New(), SourceConnectionId = ConnectionId.New(),
            DestinationConnectionId = ConnectionId.New(), Status = ExtractionStatus.Running, FailureReason = "retry",
            Parameters = """{"RequiredTables":{"orders":{"SourceName":"dbo.orders"}},"AdditionalTables":{},"ExtractedDataStartDate":"2024-01-01T00:00:00","SourceSettings":{},"IsIncremental":true}""",
        };

        // The conversion copies the ids, the status and the failure reason, leaves JobId unset,
        // and parses Parameters from JSON into ExtractionParameters.
        var job = ExtractionJobDto.ToExtractionJob(extraction)!;
        Assert.Equal(extraction.Id, job.Id);
        Assert.Equal(extraction.StageId, job.StageId);
        Assert.Equal(extraction.SourceConnectionId.ToString(), job.SourceConnectionId.ToString());
        Assert.Equal(extraction.DestinationConnectionId.ToString(), job.DestinationConnectionId.ToString());
        Assert.Null(job.JobId);
        Assert.Equal((ExtractionStatus.Running, "retry"), (job.Status, job.FailureReason));
        Assert.Equal("dbo.orders", job.ExtractionParameters.RequiredTables["orders"].SourceName);
        Assert.True(job.ExtractionParameters.IsIncremental);

        // A record that holds parameters but has no destination connection or other ids gives null
        // rather than a job. When Parameters is null, both converters return null.
        Assert.Null(ExtractionJobDto.ToExtractionJob(new Extraction { Parameters = extraction.Parameters }));
        extraction.Parameters = null;
        Assert.Null(ExtractionJobDto.ToExtractionJob(extraction));
        Assert.Null(ExtractionJobDto.ToExtractionParameters(extraction));
    }

    [Fact]
    public void Incremental_mapping_finds_its_timestamp_field_by_source_name_when_the_target_is_renamed()
    {
        // The source and target names differ for both the table and the field, and the incremental
        // settings name the timestamp by its source name, updated_at.
        var table = new DataMappingTable
        {
            SourceName = "orders", TargetName = "Orders",
            SourceSettings = new SourceSettings(FileEncoding.Utf_8, ";", "\n", "\"", null!, new IncrementalSettings(true, ["id"], "updated_at")),
            Fields = [new DateTimeMappingField { SourceName = "updated_at", TargetName = "Updated at", DataTypeSettings = new DateTimeDataTypeSettings("yyyy-MM-dd HH:mm:ss") }],
        };

        DataMappingUtils.ValidateDataMapping(new DataMappingDto { Tables = [table] });
        var ingestion = DataMappingUtils.IngestionInfoFromMapping(table);
        // The timestamp is matched by its source name, and its format is taken from the field's
        // DateTimeDataTypeSettings.
        Assert.Equal(("updated_at", "yyyy-MM-dd HH:mm:ss"), (ingestion.EventTimestamp, ingestion.EventTimestampFormat));
    }
}
