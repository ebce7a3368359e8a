// Stand-in for the Orchestrator web API client's DTOs: only the fields the Process Mining core reads.
namespace UiPath.Orchestrator.Web.ClientV3;

public class CurrentUserFolderDto
{
    public long Id { get; set; }
    public string? DisplayName { get; set; }
    public string? FolderType { get; set; }
}

public class PageResultDtoOfCurrentUserFolderDto
{
    public List<CurrentUserFolderDto>? PageItems { get; set; }
    public int Count { get; set; }
}

public class JobDto
{
    public long Id { get; set; }
    public Guid Key { get; set; }
    public string? State { get; set; }
}

public class EntryPointDto
{
    public string Path { get; set; } = string.Empty;
}

public class ReleaseDto
{
    public string ProcessKey { get; set; } = string.Empty;
    public string ProcessVersion { get; set; } = string.Empty;
    public Guid? FeedId { get; set; }
    public EntryPointDto EntryPointV2 { get; set; } = new();
}
