using System.Diagnostics;
using System.Net.Http.Json;
using System.Text.Json;
using Azure.Storage.Blobs;
using Azure.Storage.Sas;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OnpremDataExtractor.DataUpload;
using OnpremDataExtractor.ProcessMining;
using OnpremDataExtractor.SQL;
using ProcessMiningCloud;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.Services.Authentication;

namespace OnpremDataExtractor.Tests;

/// <summary>
/// The agent's SQL Server jobs against the stand-ins: the SQL Server stand-in with its sample
/// database, the cloud stand-in, and azurite on 127.0.0.1:10000 (started by .ci/test).
/// </summary>
public class SqlServerExtractionTests
{
    [Fact]
    public async Task RegistersTheDatabaseAndExtractsTablesToBlobsIncrementally()
    {
        var (sqlServer, port) = StartSqlServer();
        using var _ = sqlServer;
        try
        {
            await using var cloud = CloudApp.Build(["--urls=http://127.0.0.1:0", "--S2S:ClientId=agent", "--S2S:ClientSecret=secret"]);
            await cloud.StartAsync();
            var url = cloud.Urls.First() + "/";
            // The agent's services, as AgentService registers them.
            var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["UiPathURL"] = url,
                ["S2S:ClientId"] = "agent",
                ["S2S:ClientSecret"] = "secret",
                ["ExtractionHistoryPath"] = Directory.CreateTempSubdirectory().FullName,
            }).Build();
            var services = new ServiceCollection().AddLogging().AddSingleton<IConfiguration>(config)
                .AddSingleton<IUiPathRequestContext, UiPathRequestContext>()
                .AddSingleton<ISqlServerTableDiscoveryClient, SqlServerTableDiscoveryClient>()
                .AddSingleton<IAgentConnectionClient, AgentConnectionClient>()
                .AddSingleton<IBlobAccessor, BlobAccessor>()
                .AddSingleton<ExtractionServiceFactory>()
                .AddSingleton<ExtractionHandler>()
                .BuildServiceProvider();
            var factory = services.GetRequiredService<ExtractionServiceFactory>();
            var client = services.GetRequiredService<IAgentConnectionClient>();
            var extractorId = new ExtractorId(Guid.NewGuid());
            var sql = $"Server=127.0.0.1,{port};Database=sample;User Id=sa;Password=x;Encrypt=False;Connect Timeout=3";
            // The connection has no id yet; RegisterConnections assigns one, which later lines
            // read with Id!.
            var connection = new Connection { Name = "sql", Type = ConnectionType.SqlServer, ConnectionString = sql };

            await new AgentService().RegisterConnections(extractorId, [connection], factory, client, Serilog.Log.Logger);
            var stored = (await State(url)).GetProperty("connections")[0].GetProperty("connection");
            Assert.Equal("Valid", stored.GetProperty("status").GetString());
            // The cloud stores the tables discovered in the sample database, in this order.
            Assert.Equal(new[] { "Customers", "Orders" }, stored.GetProperty("tables").GetProperty("value").EnumerateArray().Select(t => t.GetProperty("name").GetString()));

            // Orders of Austrian customers in January (join, filter and date filter); all customers, incrementally.
            var orders = new ExtractionTable("Orders", "OrdersAT",
                Fields: new HashSet<ExtractionField> { new("OrderId"), new("OrderDate", GlobalDateFilter: true), new("Amount"), new("Name"), new("Country", Filter: "Customers~Country EQ 'AT'") },
                Joins: new HashSet<ExtractionTableJoin> { new("LEFT", "Orders", "Customers", new HashSet<ExtractionTableJoinFields> { new("CustomerId", "CustomerId") }) });
            var customers = new ExtractionTable("Customers", Fields: new HashSet<ExtractionField> { new("CustomerId", DataType: "int"), new("Name"), new("CreatedOn") },
                IncrementalConfig: new ExtractionIncrementalConfiguration(IncrementalSupportType.UserConfigured, "CustomerId", new HashSet<string> { "CustomerId" }));
            async Task<(string Status, Dictionary<string, string[]> Blobs)> Run(params ExtractionTable[] tables)
            {
                // Each run writes into a new container under the development storage account.
                var container = new BlobServiceClient("UseDevelopmentStorage=true").GetBlobContainerClient("sql-" + Guid.NewGuid().ToString("N"));
                await container.CreateAsync();
                var job = new ExtractionJobDto
                {
                    Id = new ExtractionId(Guid.NewGuid()),
                    ExtractionParameters = new ExtractionParametersDto(tables.ToDictionary(t => t.DestinationName ?? t.SourceName), new Dictionary<string, ExtractionTable>(),
                        new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), new Dictionary<string, bool>(), IsIncremental: true),
                };
                using var http = new HttpClient();
                var sas = container.GenerateSasUri(BlobContainerSasPermissions.All, DateTimeOffset.UtcNow.AddHours(1));
                (await http.PostAsJsonAsync($"{url}admin/connections/{connection.Id!.Value.Value}/jobs", new AgentHeartbeatResponseDto(job, sas))).EnsureSuccessStatusCode();
                // The heartbeat response carries the queued job, which the handler then runs just
                // as the heartbeat loop would.
                var response = await client.SendHeartbeatAsync(connection.Id!.Value, ConnectionStatus.Valid);
                await services.GetRequiredService<ExtractionHandler>().ProcessExtraction(extractorId, response!, connection, factory);
                var blobs = new Dictionary<string, string[]>();
                foreach (var blob in container.GetBlobs())
                {
                    var text = (await container.GetBlobClient(blob.Name).DownloadContentAsync()).Value.Content.ToString();
                    // Blobs are grouped by the first segment of their name. Each blob's text is
                    // split into lines with blank lines dropped.
                    blobs[blob.Name.Split('/')[0]] = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                }
                // The run's status is taken from the extraction in the cloud's last heartbeat.
                var extraction = (await State(url)).GetProperty("connections")[0].GetProperty("lastHeartbeat").GetProperty("extraction");
                return (extraction.GetProperty("status").GetString()!, blobs);
            }

            var first = await Run(orders, customers);
            Assert.Equal("Succeeded", first.Status);
            // With a field list, the header is upper-case and semicolon-separated, dates are
            // written as yyyyMMdd, and only the Austrian January order remains.
            Assert.Equal(new[] { "NAME;COUNTRY;ORDERID;ORDERDATE;AMOUNT", "Alpine Foods;AT;1;20240105;120.50" }, first.Blobs["OrdersAT"]);
            Assert.Equal(6, first.Blobs["Customers"].Length);
            Assert.Equal("5;Evergreen Ltd;20240222", first.Blobs["Customers"][5]);

            // A filter with OR keeps to the date window: only the January orders of either country.
            var either = new ExtractionTable("Orders", "OrdersATUS",
                Fields: new HashSet<ExtractionField> { new("OrderId"), new("OrderDate", GlobalDateFilter: true), new("Country", Filter: "Customers~Country EQ 'AT' OR Customers~Country EQ 'US'") },
                Joins: orders.Joins);
            // Both January orders appear, one per country, so the OR is kept inside the date
            // window.
            Assert.Equal(new[] { "COUNTRY;ORDERID;ORDERDATE", "AT;1;20240105", "US;2;20240119" }, (await Run(either)).Blobs["OrdersATUS"]);

            // The next run of the incremental table takes only the row added since.
            using (var db = new SqlConnection(sql))
            {
                await db.OpenAsync();
                // Customer 6 is past the highest CustomerId extracted in the first run.
                await new SqlCommand("INSERT INTO Customers VALUES (6, 'Fjord Fish', 'NO', '2024-06-01', 1)", db).ExecuteNonQueryAsync();
            }
            // A table without a field list gives all its columns, named in the header.
            var second = await Run(customers, new ExtractionTable("Orders"));
            // Only the new row comes back from the second incremental run.
            Assert.Equal(new[] { "CUSTOMERID;NAME;CREATEDON", "6;Fjord Fish;20240601" }, second.Blobs["Customers"]);
            // With no field list, the header uses the database's own column names and case.
            Assert.Equal("OrderId;CustomerId;OrderDate;ModifiedAt;Amount;Quantity;Discount;Note", second.Blobs["Orders"][0]);
            // One header plus eight Orders rows; no date filter applies without a field flagged
            // for it.
            Assert.Equal(9, second.Blobs["Orders"].Length);

            // A table that does not exist fails the job; the agent goes on.
            Assert.Equal("Failed", (await Run(new ExtractionTable("Nope"))).Status);

            // Without its database the job fails too, and the handler returns to the heartbeat loop.
            sqlServer.Kill();
            Assert.Equal("Failed", (await Run(customers)).Status);
        }
        finally
        {
            sqlServer.Kill();
        }
    }

    private static async Task<JsonElement> State(string url)
    {
        using var http = new HttpClient();
        return await http.GetFromJsonAsync<JsonElement>(url + "admin/state");
    }

    /// <summary>
    /// Starts the SQL Server stand-in that the solution builds, with its sample database, on a free port.
    /// </summary>
    private static (Process, int) StartSqlServer()
    {
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        // The walk goes up to the directory holding the solution file, where the stubs folder
        // lives.
        while (!File.Exists(Path.Combine(root.FullName, "OnpremDataExtractor.slnx")))
        {
            root = root.Parent!;
        }
        var stub = Path.Combine(root.FullName, "stubs", "SqlServer");
        // The newest SqlServerStandIn.dll under bin is chosen when several build outputs exist.
        var dll = Directory.GetFiles(Path.Combine(stub, "bin"), "SqlServerStandIn.dll", SearchOption.AllDirectories).MaxBy(File.GetLastWriteTimeUtc)!;
        var process = Process.Start(new ProcessStartInfo("dotnet", [dll, Path.Combine(stub, "sample.sql"), "0"]) { RedirectStandardOutput = true })!;
        var port = int.Parse(process.StandardOutput.ReadLine()!.Split(':').Last());
        _ = process.StandardOutput.ReadToEndAsync();
        return (process, port);
    }
}
