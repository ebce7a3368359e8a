using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Sas;
using Microsoft.Extensions.DependencyInjection;
using OnpremDataExtractor.Dto;
using OnpremDataExtractor.ProcessMining;
using OnpremDataExtractor.SAP;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace OnpremDataExtractor.Tests;

/// <summary>The agent's SAP jobs through its own classes against stubs/XtractUniversal and azurite.</summary>
public class SapExtractionTests(SapStandIns standIns) : IClassFixture<SapStandIns>
{
    // azurite's published development account
    private static readonly StorageSharedKeyCredential Azurite = new("devstoreaccount1",
        "Eby8djF68fZOymErkQaUDKoiSdiMVHT9EHtVF86pTJU9HHzoVc5UWYiRs5R4dw/L4HSREFDoq/CQRLkqfkJDOg==");

    /// <summary>
    /// xUnit builds a new instance for each test, so the recorded heartbeats and usage start empty
    /// in every test.
    /// </summary>
    private readonly RecordingAgentClient _cloud = new();

    private IExtractionService CreateService(Connection connection)
    {
        var services = new ServiceCollection().AddLogging();
        services.AddHttpClient<ISapXuApiService, SapXuApiService>(client => client.BaseAddress = standIns.Url);
        services.AddSingleton<IAgentConnectionClient>(_cloud);
        var factory = new ExtractionServiceFactory(services.BuildServiceProvider());
        // Each service gets a new extractor id.
        return factory.CreateExtractionService(new ExtractorId(Guid.NewGuid()), connection);
    }

    /// <summary>
    /// Each call makes a new connection id, so entries in static maps keyed by id do not clash
    /// between tests.
    /// </summary>
    private static Connection SapConnection() => new()
    {
        Name = "sap", Type = ConnectionType.SAP, Id = new ConnectionId(Guid.NewGuid()), Status = ConnectionStatus.Valid,
        ConnectionString = "HOST=sap.example;SYSNR=00;USER=u;PASSWORD=p;LANG=EN;CLIENT=800;FUNCTIONMODULE=Z_READ_TABLE"
    };

    [Fact]
    public async Task Registration_CreatesOrRecreatesTheConnectionAndReadsItsTables()
    {
        var connection = SapConnection();
        var service = CreateService(connection);

        Assert.True(await service.RegisterOrUpdateConnectionAsync());
        // A second registration finds the connection, deletes it and creates it again.
        Assert.True(await service.RegisterOrUpdateConnectionAsync());
        var tables = await service.GetTableMetadataAsync();

        Assert.Equal(["VBAK", "VBAP", "T001"], tables.Value.Select(t => t.Name));
        Assert.Equal("Z_READ_TABLE", Globals.SapConnFunctionMap[connection.Id!.Value.ToString()]);
    }

    [Fact]
    public async Task Extraction_WritesTheRowsOfTheDateRangeAndUploadsUsage()
    {
        var connection = SapConnection();
        var service = CreateService(connection);
        Assert.True(await service.RegisterOrUpdateConnectionAsync());
        // The container name gets a fresh hex GUID so tests sharing the azurite account never see
        // each other's blobs.
        var container = new BlobContainerClient(new Uri($"http://127.0.0.1:10000/devstoreaccount1/job{Guid.NewGuid():N}"), Azurite);
        await container.CreateAsync();
        // Host-style, as a storage account's SAS URI is: the agent reads the account from the host.
        var sas = container.GenerateSasUri(BlobContainerSasPermissions.All, DateTimeOffset.UtcNow.AddHours(1));
        var sasUri = new Uri($"http://devstoreaccount1.blob.localhost:10000/{container.Name}{sas.Query}");

        // ERDAT carries the job's date range. NOTINSAP is not a VBAP column, and the expected VBAP
        // header below leaves it out rather than failing the job.
        var job = Job(Table("VBAK", new ExtractionField("MANDT", Filter: "VBAK~MANDT = '800'"), new ExtractionField("VBELN"),
            new ExtractionField("ERDAT", GlobalDateFilter: true)), Table("VBAP", new ExtractionField("VBELN"), new ExtractionField("POSNR"),
            new ExtractionField("ERDAT", GlobalDateFilter: true), new ExtractionField("NOTINSAP")));

        Assert.Equal(ExtractionStatus.Succeeded, await service.RunExtractionsAsync(job, sasUri));

        var blobs = await container.GetBlobsAsync().ToListAsync();
        // The blob is found by its table-name prefix. Line endings become "|" so a whole file
        // compares as one string, and a trailing "|" shows the file ends with a newline.
        string Csv(string table) => container.GetBlobClient(blobs.Single(b => b.Name.StartsWith(table + "/")).Name)
            .DownloadContent().Value.Content.ToString().ReplaceLineEndings("|");
        // With the MANDT filter and a January 1 to January 31 23:00 window, VBAK yields three
        // orders dated 3, 17 and 31 January.
        Assert.Equal("MANDT,VBELN,ERDAT|800,0000004702,20240103|800,0000004703,20240117|800,0000004704,20240131|", Csv("VBAK"));
        Assert.Equal("VBELN,POSNR,ERDAT|0000004702,000010,20240103|0000004702,000020,20240103|0000004703,000010,20240117|"
            + "0000004704,000010,20240131|0000004708,000010,20240110|", Csv("VBAP"));
        // One usage upload is sent for the whole job, and it names VBAP.
        Assert.Contains("VBAP", Assert.Single(_cloud.Usage).UsageData);
        // Only heartbeats that carry an extraction are recorded, so the last one is the job's
        // final status.
        Assert.Equal(ExtractionStatus.Succeeded, _cloud.Heartbeats.Last().Status);
    }

    [Fact]
    public async Task Extraction_WithAnOrFilter_KeepsToTheDateRange()
    {
        var connection = SapConnection();
        var service = CreateService(connection);
        Assert.True(await service.RegisterOrUpdateConnectionAsync());
        var container = new BlobContainerClient(new Uri($"http://127.0.0.1:10000/devstoreaccount1/job{Guid.NewGuid():N}"), Azurite);
        await container.CreateAsync();
        var sas = container.GenerateSasUri(BlobContainerSasPermissions.All, DateTimeOffset.UtcNow.AddHours(1));
        var sasUri = new Uri($"http://devstoreaccount1.blob.localhost:10000/{container.Name}{sas.Query}");

        // The AUART filter joins two conditions with OR; the expected rows below all have January
        // ERDAT values.
        var job = Job(Table("VBAK", new ExtractionField("VBELN"), new ExtractionField("AUART", Filter: "VBAK~AUART = 'OR' OR VBAK~AUART = 'ZOR'"),
            new ExtractionField("ERDAT", GlobalDateFilter: true)));

        // Extraction names carry the second their run starts in: this VBAK run keeps clear of the
        // other tests' VBAK runs before and after it.
        await Task.Delay(1000);
        Assert.Equal(ExtractionStatus.Succeeded, await service.RunExtractionsAsync(job, sasUri));
        await Task.Delay(1000);

        // A single blob shows the job wrote only the VBAK file.
        var blob = Assert.Single(await container.GetBlobsAsync().ToListAsync());
        Assert.Equal("VBELN,AUART,ERDAT|0000004702,OR,20240103|0000004703,ZOR,20240117|0000004704,OR,20240131|0000004708,OR,20240110|",
            container.GetBlobClient(blob.Name).DownloadContent().Value.Content.ToString().ReplaceLineEndings("|"));
    }

    [Fact]
    public async Task Extraction_OfATableTheServerDoesNotKnow_Fails()
    {
        var connection = SapConnection();
        var service = CreateService(connection);
        Assert.True(await service.RegisterOrUpdateConnectionAsync());
        // This container is never created and the signature is a dummy; the test expects the job
        // to fail in any case.
        var sasUri = new Uri("http://devstoreaccount1.blob.localhost:10000/unknown?sv=1&sig=x");

        var status = await service.RunExtractionsAsync(Job(Table("ZNOTTHERE", new ExtractionField("A"))), sasUri);

        Assert.Equal(ExtractionStatus.Failed, status);
        // The failure reason sent to the cloud names the missing table.
        Assert.Contains("ZNOTTHERE", _cloud.Heartbeats.Last().FailureReason);
    }

    /// <summary>
    /// A table's source name is the given name; duplicate fields collapse in the HashSet.
    /// </summary>
    private static ExtractionTable Table(string name, params ExtractionField[] fields) => new(name, Fields: fields.ToHashSet());

    /// <summary>
    /// Tables are keyed by source name, so two tables with the same name would make ToDictionary
    /// throw. The window runs from 1 January 00:00 to 31 January 23:00, 2024.
    /// </summary>
    private static ExtractionJobDto Job(params ExtractionTable[] tables) => new()
    {
        Id = new ExtractionId(Guid.NewGuid()),
        ExtractionParameters = new ExtractionParametersDto(tables.ToDictionary(t => t.SourceName), new Dictionary<string, ExtractionTable>(),
            new DateTime(2024, 1, 1), new DateTime(2024, 1, 31, 23, 0, 0), new Dictionary<string, bool>())
    };
}

/// <summary>Records what the agent sends to the Process Mining cloud.</summary>
public class RecordingAgentClient : IAgentConnectionClient
{
    /// <summary>
    /// Each entry keeps the job status and failure reason of one heartbeat that carried an
    /// extraction.
    /// </summary>
    public List<(ExtractionStatus Status, string? FailureReason)> Heartbeats { get; } = [];
    public List<ExtractorUsageUploadDto> Usage { get; } = [];

    /// <summary>
    /// Registration echoes the connection's own id, so the id set in SapConnection stays in use; Id
    /// must not be null.
    /// </summary>
    public Task<ConnectionId> RegisterAgent(Connection connection, ConnectionStatus status, ConnectionTablesDto tables) =>
        Task.FromResult(connection.Id!.Value);

    public Task<AgentHeartbeatResponseDto?> SendHeartbeatAsync(ConnectionId connectionId, ConnectionStatus status, string statusDetails = "",
        ExtractionJobDto? extraction = null, CancellationToken cancellationToken = default)
    {
        if (extraction != null) Heartbeats.Add((extraction.Status, extraction.FailureReason));
        // A null response gives the agent no new job.
        return Task.FromResult<AgentHeartbeatResponseDto?>(null);
    }

    public Task<bool> UsageUploadAsync(ExtractorUsageUploadDto usageUploadDto, CancellationToken cancellationToken)
    {
        Usage.Add(usageUploadDto);
        // Every upload is recorded and reported as successful.
        return Task.FromResult(true);
    }
}
