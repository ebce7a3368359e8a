// Stand-in for the Orchestrator web API client's folder navigation client and its folder DTO: only
// the members the Process Mining core calls and reads.
namespace UiPath.Orchestrator.Web.ClientV3;

public class ExtendedFolderDto
{
    public long Id { get; set; }
    public Guid? Key { get; set; }
    public string? FullyQualifiedName { get; set; }
    public bool? IsPersonal { get; set; }
    public Guid? ParentKey { get; set; }
}

public class FoldersNavigationClient(NSwagClientConfig config, HttpClient httpClient) : ClientBase(config, httpClient)
{
    public Task<SwaggerResponse<List<ExtendedFolderDto>>> GetAllFoldersForCurrentUserAsync(string? select,
        CancellationToken cancellationToken = default) =>
        GetAsync<List<ExtendedFolderDto>>(
            "api/FoldersNavigation/GetAllFoldersForCurrentUser?" + Query(("$select", select)), cancellationToken);
}
