namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// A publication of a process app: the edit Version published, with the dbt and process tree
/// outputs it used. PublishVersion counts the publications of the app.
/// </summary>
public class ProcessAppPublication
{
    public ProcessAppPublication()
    {
    }

    public ProcessAppPublication(AppId appId, PrincipalId? userId, EditVersion version, DateTime? dbtTimestamp,
        DateTime? processTreeTimestamp, bool usePublishStatusesOnNextIngestion)
    {
        AppId = appId;
        UserId = userId;
        Version = version;
        DbtTimestamp = dbtTimestamp;
        ProcessTreeTimestamp = processTreeTimestamp;
        UsePublishStatusesOnNextIngestion = usePublishStatusesOnNextIngestion;
    }

    public Guid Id { get; set; }
    public AppId AppId { get; set; }
    public PrincipalId? UserId { get; set; }
    public EditVersion Version { get; set; }
    public EditVersion PublishVersion { get; set; }
    public DateTime? DbtTimestamp { get; set; }
    public DateTime? ProcessTreeTimestamp { get; set; }
    public DateTime Timestamp { get; set; }
    public bool UsePublishStatusesOnNextIngestion { get; set; }
    public ProcessApp App { get; set; } = null!;
    public Principal? User { get; set; }
    public ProcessAppEdit? Edit { get; set; }
}
