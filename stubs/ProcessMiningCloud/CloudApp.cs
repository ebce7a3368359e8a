// Stands in for the Process Mining cloud API and its token service for the on-premises agent (001):
// issues client-credentials tokens to the configured S2S client (S2S:ClientId, S2S:ClientSecret),
// keeps agent connections in memory, answers heartbeats, hands a connection the extraction job and
// SAS URI its user queued through /admin, and records usage uploads. GET /admin/state shows it all.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Sas;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.Services.Authentication;

namespace ProcessMiningCloud;

/// <summary>
/// A connection as the agent last registered it, with its heartbeats and queued jobs.
/// </summary>
public class StoredConnection(ConnectionDto connection)
{
    public ConnectionDto Connection { get; set; } = connection;
    public int Heartbeats { get; set; }
    public DateTime? LastHeartbeatAt { get; set; }
    public AgentHeartbeatDto? LastHeartbeat { get; set; }
    // The last heartbeat that reported an extraction, so its final status outlives the plain heartbeats after it.
    public ExtractionJobDto? LastExtraction { get; set; }
    public ConcurrentQueue<AgentHeartbeatResponseDto> QueuedJobs { get; } = new();
}

public static class CloudApp
{
    private const string AgentRoute = "/processmining_/api/v23/connections/agent";

    public static readonly JsonSerializerOptions StateJson = new(JsonSerializerDefaults.Web)
    {
        Converters = { new JsonStringEnumConverter() },
        WriteIndented = true,
    };

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddRequestDecompression();
        var app = builder.Build();
        app.UseRequestDecompression();

        var connections = new ConcurrentDictionary<ConnectionId, StoredConnection>();
        var usageUploads = new ConcurrentQueue<ExtractorUsageUploadDto>();
        var tokens = new ConcurrentDictionary<string, DateTime>();
        var log = app.Logger;

        app.MapPost("/identity_/connect/token", (HttpRequest request) =>
        {
            var form = request.Form;
            if (form["grant_type"] != "client_credentials"
                || form["client_id"] != app.Configuration["S2S:ClientId"]
                || form["client_secret"] != app.Configuration["S2S:ClientSecret"])
            {
                return Results.Json(new { error = "invalid_client" }, statusCode: 400);
            }
            var token = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32));
            tokens[token] = DateTime.UtcNow.AddHours(1);
            return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = 3600, scope = form["scope"].ToString() });
        }).DisableAntiforgery();

        var agent = app.MapGroup(AgentRoute).AddEndpointFilter(async (context, next) =>
        {
            var header = context.HttpContext.Request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ") && tokens.TryGetValue(header[7..], out var expiry) && expiry > DateTime.UtcNow
                ? await next(context)
                : Results.Json(new ApiError { Message = "Missing or expired token" }, statusCode: 401);
        });

        agent.MapPost("", (ConnectionDto connection) =>
        {
            var id = ConnectionId.New();
            connections[id] = new StoredConnection(connection with { Id = id });
            log.LogInformation("Registered connection {Id} '{Name}' ({Type}): {Status}", id, connection.Name, connection.Type, connection.Status);
            return Results.Json(id);
        });

        agent.MapPut("{id:guid}", (Guid id, ConnectionDto connection) =>
        {
            if (!connections.TryGetValue(new ConnectionId(id), out var stored))
            {
                return NotFound(id);
            }
            stored.Connection = connection with { Id = new ConnectionId(id) };
            log.LogInformation("Updated connection {Id} '{Name}' ({Type}): {Status}, {Count} tables", id, connection.Name, connection.Type, connection.Status, connection.Tables?.Count);
            return Results.Ok();
        });

        agent.MapPost("{id:guid}/heartbeat", (Guid id, AgentHeartbeatDto heartbeat) =>
        {
            if (!connections.TryGetValue(new ConnectionId(id), out var stored))
            {
                return NotFound(id);
            }
            stored.Heartbeats++;
            stored.LastHeartbeatAt = DateTime.UtcNow;
            stored.LastHeartbeat = heartbeat;
            stored.LastExtraction = heartbeat.Extraction ?? stored.LastExtraction;
            log.LogInformation("Heartbeat {Count} of {Id}: {Status} {Extraction}", stored.Heartbeats, id, heartbeat.Status,
                heartbeat.Extraction is null ? "" : $"extraction {heartbeat.Extraction.Id} {heartbeat.Extraction.Status}: {heartbeat.Extraction.StatusMessage} {heartbeat.Extraction.FailureReason}");
            return Results.Json(stored.QueuedJobs.TryDequeue(out var job) ? job : new AgentHeartbeatResponseDto(null!, null!));
        });

        agent.MapPut("extractor-usage-upload", (ExtractorUsageUploadDto usage) =>
        {
            usageUploads.Enqueue(usage);
            log.LogInformation("Usage upload from extractor {Id} ({Product} {Version})", usage.Id, usage.Product, usage.Version);
            return Results.Ok();
        });

        // The user's side: queue a job (an AgentHeartbeatResponseDto: extraction and SAS URI) for a
        // connection's next heartbeat, and read what is stored.
        app.MapPost("/admin/connections/{id:guid}/jobs", async (Guid id, AgentHeartbeatResponseDto job) =>
        {
            if (!connections.TryGetValue(new ConnectionId(id), out var stored))
            {
                return NotFound(id);
            }
            // A job queued without a SAS URI gets a container of its own in the blob storage the settings
            // name (azurite), as the cloud hands out storage for each extraction.
            if (job.SasUri is null)
            {
                job = job with { SasUri = await NewContainerSasUriAsync(builder.Configuration.GetSection("Blob"), job.Extraction.Id.ToString(), stored.Connection.Type) };
            }
            stored.QueuedJobs.Enqueue(job);
            return Results.Json(job, StateJson, statusCode: 202);
        });

        app.MapGet("/admin/state", () => Results.Json(new { connections = connections.Values, usageUploads }, StateJson));

        return app;
    }

    private static async Task<Uri> NewContainerSasUriAsync(IConfiguration blob, string name, ConnectionType type)
    {
        var account = blob["AccountName"]!;
        var container = new BlobContainerClient(new Uri($"{blob["Endpoint"]!.TrimEnd('/')}/extraction-{name.ToLowerInvariant()}"),
            new StorageSharedKeyCredential(account, blob["AccountKey"]));
        await container.CreateIfNotExistsAsync();
        var sas = container.GenerateSasUri(BlobContainerSasPermissions.All, DateTimeOffset.UtcNow.AddDays(1));
        // The agent's SAP path reads the account from the host's first label (host-style, as the cloud's
        // URIs are); its SQL path opens the URI itself, which against azurite must stay path-style.
        return type == ConnectionType.SAP
            ? new Uri($"{sas.Scheme}://{account}.blob.localhost:{sas.Port}/{container.Name}{sas.Query}")
            : sas;
    }

    private static IResult NotFound(Guid id) => Results.Json(new ApiError { Message = $"Connection {id} not found" }, statusCode: 404);
}
