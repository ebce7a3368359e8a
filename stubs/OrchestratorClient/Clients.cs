// Stand-in for the Orchestrator web API client library's generated clients: plain JSON calls
// through the HttpClient the caller hands in (its BaseAddress points at the tenant's Orchestrator).
using System.Net.Http.Json;

namespace UiPath.Orchestrator.Web.ClientV3;

public class NSwagClientConfig;

/// <summary>A response: its status code and its body.</summary>
public sealed class SwaggerResponse<T>(int statusCode, T body) : IDisposable
{
    public int StatusCode { get; } = statusCode;
    public T Body { get; } = body;
    public void Dispose() { }
}

/// <summary>A file download: its status code and the open stream of its content.</summary>
public sealed class FileResponse(int statusCode, Stream stream, IDisposable owner) : IDisposable
{
    public int StatusCode { get; } = statusCode;
    public Stream Stream { get; } = stream;
    public void Dispose()
    {
        Stream.Dispose();
        owner.Dispose();
    }
}

public abstract class ClientBase(NSwagClientConfig config, HttpClient httpClient) : IDisposable
{
    protected NSwagClientConfig Config { get; } = config;

    protected async Task<SwaggerResponse<T>> GetAsync<T>(string path, CancellationToken cancellationToken)
    {
        using var response = await httpClient.GetAsync(path, cancellationToken);
        // A non-success status throws HttpRequestException here, where an NSwag-generated client
        // throws its ApiException.
        response.EnsureSuccessStatusCode();
        var body = await response.Content.ReadFromJsonAsync<T>(cancellationToken)
                   ?? throw new HttpRequestException($"Empty response from {path}");
        return new SwaggerResponse<T>((int)response.StatusCode, body);
    }

    protected async Task<FileResponse> GetFileAsync(string path, CancellationToken cancellationToken)
    {
        var response = await httpClient.GetAsync(path, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
        response.EnsureSuccessStatusCode();
        return new FileResponse((int)response.StatusCode, await response.Content.ReadAsStreamAsync(cancellationToken), response);
    }

    protected static string Query(params (string Name, object? Value)[] parameters) =>
        string.Join("&", parameters.Where(p => p.Value is not null)
            .Select(p => $"{p.Name}={Uri.EscapeDataString(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture)!)}"));

    public void Dispose() { }
}

public class FoldersClient(NSwagClientConfig config, HttpClient httpClient) : ClientBase(config, httpClient)
{
    public Task<SwaggerResponse<PageResultDtoOfCurrentUserFolderDto>> GetAllForCurrentUserAsync(int? skip, int? take,
        CancellationToken cancellationToken = default) =>
        GetAsync<PageResultDtoOfCurrentUserFolderDto>(
            "api/Folders/GetAllForCurrentUser?" + Query(("skip", skip), ("take", take)), cancellationToken);
}

public class JobsClient(NSwagClientConfig config, HttpClient httpClient) : ClientBase(config, httpClient)
{
    public Task<SwaggerResponse<JobDto>> GetByKeyAsync(Guid identifier, string? expand, string? filter, string? select,
        string? orderby, int? top, int? skip, bool? count, string? apply, CancellationToken cancellationToken = default) =>
        GetAsync<JobDto>($"odata/Jobs/GetByKey(identifier={identifier})?" + Query(("$expand", expand), ("$filter", filter),
            ("$select", select), ("$orderby", orderby), ("$top", top), ("$skip", skip), ("$count", count), ("$apply", apply)),
            cancellationToken);
}

public class ReleasesClient(NSwagClientConfig config, HttpClient httpClient) : ClientBase(config, httpClient)
{
    public Task<SwaggerResponse<ReleaseDto>> GetByKeyAsync(Guid identifier, CancellationToken cancellationToken = default) =>
        GetAsync<ReleaseDto>($"odata/Releases/GetByKey(identifier={identifier})", cancellationToken);
}

public class ProcessesClient(NSwagClientConfig config, HttpClient httpClient) : ClientBase(config, httpClient)
{
    public Task<FileResponse> DownloadPackageAsync(string key, Guid? feedId, CancellationToken cancellationToken = default) =>
        GetFileAsync($"odata/Processes/DownloadPackage(key='{Uri.EscapeDataString(key)}')?" + Query(("feedId", feedId)), cancellationToken);
}
