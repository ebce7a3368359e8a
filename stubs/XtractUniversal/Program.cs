// Stand-in for the SAP extraction server's REST API on 127.0.0.1:1337 (the /v1 routes the agent's
// SapXuApiService calls). It keeps the SAP and Azure blob connections and the table extractions it is
// sent in memory, reads its SAP tables from the data file (sap-tables.json), and on /v1/run or
// /v1/start writes the rows that the where clause selects, with the requested columns, as CSV into
// the Azure blob destination (azurite here). No RFC and no licence of its own.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using Azure.Storage.Blobs;
using XtractUniversal;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var app = builder.Build();
var data = SapData.Load(Path.Combine(AppContext.BaseDirectory, app.Configuration["DataFile"]!));
var blobEndpoint = app.Configuration["BlobEndpoint"]!;

var connections = new ConcurrentDictionary<string, Connection>(StringComparer.OrdinalIgnoreCase);
var extractions = new ConcurrentDictionary<string, Extraction>(StringComparer.OrdinalIgnoreCase);
var runs = new ConcurrentDictionary<string, RunLog>(StringComparer.OrdinalIgnoreCase);
var running = new ConcurrentDictionary<string, CancellationTokenSource>(StringComparer.OrdinalIgnoreCase);

// Names match case-insensitively and are listed lower-case, as the agent's existence checks expect.
IResult AddConnection(string name, string type, object settings) =>
    connections.TryAdd(name, new Connection(name.ToLowerInvariant(), type, settings))
        ? Results.Created($"/v1/connections/{name}", new { name = name.ToLowerInvariant(), type })
        : Fail(409, $"Connection {name} already exists");

app.MapGet("/v1/connections", () => new { connections = connections.Values.Select(c => new { c.name, c.type }) });
app.MapPost("/v1/connections/sap/{name}", (string name, SapConnection payload) => AddConnection(name, "SapRfc", payload));
app.MapPost("/v1/connections/azureblob/{name}", (string name, AzureConnection payload) =>
    string.IsNullOrEmpty(payload.Account) || string.IsNullOrEmpty(payload.Container)
        ? Fail(400, "Account and Container are required")
        : AddConnection(name, "AzureBlob", payload));
app.MapDelete("/v1/connections/{name}", (string name) =>
    connections.TryRemove(name, out _) ? Results.Ok() : Fail(404, $"Connection {name} does not exist"));
// The test succeeds for any SAP-type connection that was added, without logging on to a source
// system, unlike the real server, which tests the logon.
app.MapGet("/v1/connections/sap/{name}/test", (string name) =>
    IsSap(name) ? Results.Ok("Connection test succeeded") : Fail(404, $"SAP connection {name} does not exist"));
app.MapGet("/v1/connections/sap/{name}/tables", (string name, string? pattern) =>
{
    if (!IsSap(name)) return Fail(404, $"SAP connection {name} does not exist");
    var regex = new Regex("^" + Regex.Escape(pattern ?? "*").Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase);
    return Results.Ok(data.Tables.Where(t => regex.IsMatch(t.Name))
        .Select(t => new { t.Name, t.Description, Fields = string.Join(",", t.Fields.Select(f => f.Name)) }));
});
app.MapGet("/v1/connections/sap/{name}/tables/{table}", (string name, string table) =>
    !IsSap(name) ? Fail(404, $"SAP connection {name} does not exist")
    : data.Find(table) is { } t ? Results.Ok(new { t.Name, t.Description, t.Fields })
    : Fail(404, $"Table {table} does not exist"));

app.MapPost("/v1/extractions/table/{name}", (string name, Extraction payload) =>
    string.IsNullOrEmpty(payload.Table) ? Fail(400, "Table is required")
    : extractions.TryAdd(name, payload) ? Results.Created($"/v1/extractions/{name}", null)
    : Fail(409, $"Extraction {name} already exists"));
app.MapGet("/v1/extractions", () => new
{
    extractions = extractions.Select(e => new { name = e.Key.ToLowerInvariant(), type = "Table", e.Value.Table, e.Value.Source, e.Value.Destination })
});
app.MapDelete("/v1/extractions/{name}", (string name) =>
    extractions.TryRemove(name, out _) ? Results.Ok() : Fail(404, $"Extraction {name} does not exist"));

app.MapGet("/v1/run/{name}", async (string name, string? whereClause, int? rows, CancellationToken ct) =>
{
    if (!extractions.TryGetValue(name, out var extraction)) return Fail(404, $"Extraction {name} does not exist");
    var log = NewRun(name);
    try
    {
        await Run(extraction, whereClause, rows ?? 0, log, ct);
        return Results.Ok(log);
    }
    catch (Exception e) when (e is WhereClauseException or InvalidOperationException)
    {
        return Fail(400, e.Message);
    }
    catch (Exception e)
    {
        return Fail(500, e.Message);
    }
});
app.MapGet("/v1/start/{name}", (string name, int? rows) =>
{
    if (!extractions.TryGetValue(name, out var extraction)) return Fail(404, $"Extraction {name} does not exist");
    var log = NewRun(name);
    var cts = new CancellationTokenSource();
    running[name] = cts;
    _ = Task.Run(async () =>
    {
        try { await Run(extraction, null, rows ?? 0, log, cts.Token); }
        catch (Exception) { }
        finally { running.TryRemove(name, out _); }
    });
    return Results.Text(log.Timestamp);
});
app.MapGet("/v1/stop/{name}", (string name) =>
{
    if (!running.TryGetValue(name, out var cts)) return Fail(404, $"Extraction {name} is not running");
    cts.Cancel();
    return Results.Ok();
});
app.MapGet("/v1/logs/extractions/{name}/{timestamp}", (string name, string timestamp) => FindRun(name, timestamp));
app.MapGet("/v1/logs/extractions/{name}/{timestamp}/log", (string name, string timestamp) => FindRun(name, timestamp));

app.MapGet("/v1/usagedata", (HttpResponse response) =>
{
    // No licence serial: this stand-in has no licence of its own.
    response.Headers["X-TS-PRODUCT"] = "XtractUniversal stand-in";
    response.Headers["X-TS-VERSION"] = typeof(SapData).Assembly.GetName().Version!.ToString();
    return Results.Json(new
    {
        runs = runs.Values.OrderBy(r => r.StartedAt).Select(r => new { extraction = r.Name, r.Table, r.StartedAt, r.State, r.RowCount })
    });
});

app.Run();

bool IsSap(string name) => connections.TryGetValue(name, out var c) && c.type == "SapRfc";

RunLog NewRun(string name)
{
    var log = new RunLog(name, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff"));
    runs[$"{name}/{log.Timestamp}"] = log;
    return log;
}

IResult FindRun(string name, string timestamp) =>
    runs.TryGetValue($"{name}/{timestamp}", out var log) ? Results.Ok(log) : Fail(404, $"No run of {name} at {timestamp}");

async Task Run(Extraction extraction, string? whereOverride, int maxRows, RunLog log, CancellationToken ct)
{
    var watch = Stopwatch.StartNew();
    log.Table = extraction.Table;
    try
    {
        if (!IsSap(extraction.Source ?? ""))
            throw new InvalidOperationException($"SAP connection {extraction.Source} does not exist");
        if (!connections.TryGetValue(extraction.Destination ?? "", out var destination) || destination.Settings is not AzureConnection azure)
            throw new InvalidOperationException($"Azure blob connection {extraction.Destination} does not exist");
        var table = data.Find(extraction.Table) ?? throw new InvalidOperationException($"Table {extraction.Table} does not exist");
        var columns = extraction.Columns is { Count: > 0 } ? extraction.Columns : table.Fields.Select(f => f.Name).ToList();
        var indexes = columns.Select(c => table.IndexOf(c) is var i and >= 0 ? i
            : throw new InvalidOperationException($"Field {c} does not exist in table {table.Name}")).ToList();
        var where = WhereClause.Parse(string.IsNullOrEmpty(whereOverride) ? extraction.Where : whereOverride, table);
        log.Add("Info", $"Extracting {table.Name} ({string.Join(", ", columns)}) where {whereOverride ?? extraction.Where}");

        var selected = table.Rows.Where(where);
        if (maxRows > 0) selected = selected.Take(maxRows);
        var csv = new StringBuilder().AppendLine(string.Join(",", columns.Select(Csv)));
        foreach (var row in selected)
        {
            csv.AppendLine(string.Join(",", indexes.Select(i => Csv(row[i]))));
            log.RowCount++;
        }

        var container = new BlobContainerClient(new Uri(
            $"{blobEndpoint.Replace("{account}", azure.Account)}/{azure.Container.Trim('/')}?{azure.Token.TrimStart('?')}"));
        var blobName = $"{extraction.FolderPath}/{extraction.ResultName ?? extraction.Table}.csv".TrimStart('/');
        await container.GetBlobClient(blobName).UploadAsync(BinaryData.FromString(csv.ToString()), overwrite: true, ct);
        log.Add("Info", $"Wrote {log.RowCount} rows to {azure.Container.Trim('/')}/{blobName}");
        log.State = "Finished";
    }
    catch (Exception e)
    {
        log.Add("Error", e.Message);
        log.State = ct.IsCancellationRequested ? "Cancelled" : "Failed";
        throw;
    }
    finally
    {
        log.Duration = watch.Elapsed.ToString();
    }
}

static IResult Fail(int status, string message) => Results.Text(message, statusCode: status);

static string Csv(string value) =>
    value.IndexOfAny([',', '"', '\n', '\r']) >= 0 ? $"\"{value.Replace("\"", "\"\"")}\"" : value;

record Connection(string name, string type, object Settings);
record SapConnection(string? Host, int InstanceNo, string? User, string? Password, string? Language, string? Client);
record AzureConnection(string Account, string Token, string Container);
record Extraction(string Table, string? Where, string? Source, string? Destination, List<string>? Columns,
    string? FolderPath, string? ResultName, string? FunctionModule);

class RunLog(string name, string timestamp)
{
    public string Name => name;
    public string Timestamp => timestamp;
    public string? Table { get; set; }
    public int RowCount { get; set; }
    public string Duration { get; set; } = "00:00:00";
    public string State { get; set; } = "Running";
    public string WebServerLog => string.Join("\n", LogEntries.Select(e => $"{e.Timestamp:O} {e.Level} {e.Message}"));
    public string StartedAt { get; } = DateTime.UtcNow.ToString("O");
    public List<LogEntry> LogEntries { get; } = [];
    public void Add(string level, string message) { lock (LogEntries) LogEntries.Add(new(DateTime.UtcNow, level, message)); }
}

record LogEntry(DateTime Timestamp, string Level, string Message);
