namespace UiPath.ProcessMining.CDataSync.Client.Models;

/// <summary>
/// Request body that creates a replication job on the CData Sync server.
/// </summary>
public class CreateJobCommand
{
    public int? CommandTimeout { get; set; }
    public string Destination { get; set; }
    public bool? DropTable { get; set; }
    public bool? EnableParallelProcessing { get; set; }
    public string JobName { get; set; }
    public string PreJob { get; set; }
    public bool? Scheduled { get; set; }
    public string Source { get; set; }
    public string Verbosity { get; set; }
    public int? WorkerPool { get; set; }
    public string InsertMode { get; set; }
    public int? BatchSize { get; set; }
    public IList<string> ReplicationQueries { get; set; } = [];
}

/// <summary>
/// Error body the CData Sync server answers with.
/// </summary>
public class CDataError
{
    public CDataInError Error { get; set; }
}

public class CDataInError
{
    public string Code { get; set; }
    public string Message { get; set; }
}
