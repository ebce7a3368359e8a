/*
 * Holds the inputs for a transform: project name and version, either a project URL or a container,
 * folder and file location, the app and data models, and BPMN storage details per process. Each
 * constructor sets only its own location form; the other form's properties stay null.
 */
using UiPath.ProcessMining.Core.Services.BpmnModel;

namespace UiPath.ProcessMining.Core.Apps;

public class TransformOptions
{
    /// <summary>
    /// URL form: Container, FolderPath and FileName stay null.
    /// </summary>
    public TransformOptions(Uri projectUrl, string projectName, string projectVersion, AppModelDto appModel, DataModel.DataModelDto dataModel, Dictionary<ProcessId, BpmnBlobStorageLocationDetails> hybridBpmnSettings)
    {
        ProjectUrl = projectUrl;
        ProjectName = projectName;
        ProjectVersion = projectVersion;
        DataModel = dataModel;
        AppModelDto = appModel;
        HybridBpmnSettings = hybridBpmnSettings;
    }

    /// <summary>
    /// Storage-location form: ProjectUrl stays null.
    /// </summary>
    public TransformOptions(string projectName,
        string projectVersion,
        string container,
        string folderPath,
        string fileName,
        AppModelDto appDto,
        DataModel.DataModelDto dataModel, 
        Dictionary<ProcessId, BpmnBlobStorageLocationDetails> hybridBpmnSettings)
    {
        ProjectName = projectName;
        ProjectVersion = projectVersion;
        Container = container;
        FolderPath = folderPath;
        FileName = fileName;
        AppModelDto = appDto;
        DataModel = dataModel;
        HybridBpmnSettings = hybridBpmnSettings;
    }

    public Uri? ProjectUrl { get; }

    public string? ProjectName { get; }

    public string? ProjectVersion { get; }

    public string? Container { get; }

    public string? FolderPath { get; }
    public string? FileName { get; }

    public AppModelDto? AppModelDto { get; }

    public DataModel.DataModelDto DataModel { get; }
    public Dictionary<ProcessId, BpmnBlobStorageLocationDetails> HybridBpmnSettings { get; }

    /// <summary>
    /// Builds a new set on each read, so changes a caller makes to it don't carry over to later
    /// reads.
    /// </summary>
    public HashSet<string> OutputTables
    {
        get
        {
            var tables = new HashSet<string>();
            foreach (var table in DataModel.GetTableList())
                tables.Add(table);
            // Adds this fixed table beside the data model's tables; if the data model already
            // lists it, the set keeps one copy.
            tables.Add("Metadata_PrecomputedValues");
            return tables;
        }
    }
}
