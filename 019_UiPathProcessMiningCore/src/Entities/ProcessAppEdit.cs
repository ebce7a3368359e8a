namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// One edit of a process app, numbered per app by EditVersion; Data holds the edit as JSON.
/// </summary>
public class ProcessAppEdit
{
    public ProcessAppEdit()
    {
    }

    public ProcessAppEdit(AppId appId, PrincipalId? userId, string type, string data)
    {
        AppId = appId;
        UserId = userId;
        Type = type;
        Data = data;
    }

    public AppId AppId { get; set; }
    public EditVersion EditVersion { get; set; }
    public PrincipalId? UserId { get; set; }
    public string Type { get; set; } = null!;
    public string Data { get; set; } = null!;
    public string? DefaultObject { get; set; }
    public int? SchemaVersion { get; set; }
    public DateTime Timestamp { get; set; }
    public ProcessApp App { get; set; } = null!;
    public Principal? User { get; set; }
    public ICollection<ProcessAppPublication> Publications { get; } = new HashSet<ProcessAppPublication>();
}
