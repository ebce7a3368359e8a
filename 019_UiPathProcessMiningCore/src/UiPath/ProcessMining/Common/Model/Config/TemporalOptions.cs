namespace UiPath.ProcessMining.Common.Model.Config;

/// <summary>
/// The "Temporal" section: where the Temporal server is and how to reach it.
/// </summary>
public class TemporalOptions
{
    public bool Enabled { get; set; }
    public string HostAndPort { get; set; } = "localhost:7233";
    public string Namespace { get; set; } = "default";
    public bool IsHttps { get; set; }
    /// <summary>Token scope; when set, the client authenticates with a token for it.</summary>
    public Uri? Scope { get; set; }
}

/// <summary>
/// The "TemporalQueues" section.
/// </summary>
public class TemporalQueuesOptions
{
    public TemporalQueues TemporalQueues { get; set; } = new();
}

public class TemporalQueues
{
    public string DbtExecTaskQueue { get; set; } = "dbt-exec";
}
