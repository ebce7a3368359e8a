using System.Net.Http.Json;
using System.Text.Json;
using Newtonsoft.Json.Linq;
using OnpremDataExtractor;
using ProcessMiningCloud;

namespace OnpremDataExtractor.Tests;

public class AgentStartTests
{
    /// <summary>
    /// The connection string points at loopback port 1 with a one-second timeout, where the test
    /// expects no SQL Server. The sql connection is therefore expected to end in Error quickly.
    /// </summary>
    private const string SqlConnectionString = "Server=127.0.0.1,1;Database=sample;User Id=sa;Password=x;Encrypt=False;Connect Timeout=1";

    /// <summary>
    /// Blocks Console.ReadLine (the console agent's "press a key") until the test stops the agent.
    /// </summary>
    private sealed class StopReader : TextReader
    {
        public readonly ManualResetEventSlim Stop = new();

        public override string? ReadLine()
        {
            // Returning null after the wait looks like end of input to the caller.
            Stop.Wait();
            return null;
        }
    }

    [Fact]
    public async Task AgentSavesItsIdsRegistersSupportedConnectionsAndSendsHeartbeats()
    {
        // Port 0 lets the system pick a free port; Urls then gives the bound address. The S2S
        // credentials match the ones written to the agent's settings.
        await using var cloud = CloudApp.Build(["--urls=http://127.0.0.1:0", "--S2S:ClientId=agent", "--S2S:ClientSecret=secret"]);
        await cloud.StartAsync();
        var url = cloud.Urls.First() + "/";
        var settingsPath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
        // The unsupported connection comes first, so a heartbeat for it would stop the round.
        File.WriteAllText(settingsPath, new JObject
        {
            ["LogFilePath"] = Path.Combine(Path.GetTempPath(), "agent-test", "log.txt"),
            ["UiPathURL"] = url,
            ["S2S"] = new JObject { ["ClientId"] = "agent", ["ClientSecret"] = "secret" },
            ["Connections"] = new JArray(
                new JObject { ["Name"] = "target", ["Type"] = "Target", ["ConnectionString"] = "x" },
                new JObject { ["Name"] = "sql", ["Type"] = "SqlServer", ["ConnectionString"] = SqlConnectionString },
                new JObject { ["Name"] = "sap", ["Type"] = "SAP", ["ConnectionString"] = "HOST=127.0.0.1;SYSNR=00" }),
        }.ToString());

        // Heartbeats are counted across all connections, so two means each supported connection
        // has sent at least one, or one has sent two.
        var first = await RunUntilHeartbeats(url, 2);
        var settings = AppSettings.FromFile(settingsPath);
        Assert.NotNull(settings.ExtractorId);
        // The connection string is not kept in plain form in the file, yet reading the settings
        // back returns it.
        Assert.DoesNotContain(SqlConnectionString, File.ReadAllText(settingsPath));
        Assert.Equal(SqlConnectionString, settings.Connections![1].ConnectionString);

        var connections = first.GetProperty("connections").EnumerateArray().ToDictionary(c => c.GetProperty("connection").GetProperty("name").GetString()!);
        Assert.Equal(3, connections.Count);
        Assert.Equal("Pending", Status(connections["target"]));
        // The Target connection is registered but never sent a heartbeat.
        Assert.Equal(0, connections["target"].GetProperty("heartbeats").GetInt32());
        Assert.Equal("Error", Status(connections["sql"]));
        Assert.NotEqual("Pending", Status(connections["sap"]));
        foreach (var connection in settings.Connections)
        {
            // Each id saved in the settings matches the id the cloud registered for that name.
            Assert.Equal(connections[connection.Name].GetProperty("connection").GetProperty("id").GetGuid(), connection.Id!.Value.Value);
        }

        // A second start reuses the saved ids: nothing new is registered.
        var second = await RunUntilHeartbeats(url, 4);
        // The cloud's counts carry over from the first start, so the wait is for a cumulative
        // total of four.
        Assert.Equal(3, second.GetProperty("connections").GetArrayLength());
        Assert.Equal(settings.ExtractorId, AppSettings.FromFile(settingsPath).ExtractorId);
    }

    private static string Status(JsonElement connection) => connection.GetProperty("connection").GetProperty("status").GetString()!;

    /// <summary>
    /// Starts the agent as Program does on Linux and stops it once the stand-in has counted
    /// heartbeats of the sql and sap connections; returns the stand-in's state.
    /// </summary>
    private static async Task<JsonElement> RunUntilHeartbeats(string url, int heartbeats)
    {
        var reader = new StopReader();
        var input = Console.In;
        Console.SetIn(reader);
        var agent = Task.Run(() => new AgentService().RunAsConsole([]));
        try
        {
            using var http = new HttpClient();
            // 120 polls 250 ms apart give the agent about 30 seconds before the timeout.
            for (var i = 0; i < 120; i++)
            {
                var state = await http.GetFromJsonAsync<JsonElement>(url + "admin/state");
                if (state.GetProperty("connections").EnumerateArray().Sum(c => c.GetProperty("heartbeats").GetInt32()) >= heartbeats)
                {
                    return state;
                }
                await Task.Delay(250);
            }
            throw new TimeoutException("No heartbeats reached the stand-in");
        }
        finally
        {
            // The reader is released before awaiting the agent; otherwise RunAsConsole would stay
            // blocked in ReadLine and the await would never finish.
            reader.Stop.Set();
            await agent;
            // Console.In is restored only after the agent has ended, so the next start reads from
            // a fresh StopReader.
            Console.SetIn(input);
        }
    }
}
