using UiPath.ProcessMining.Storage;

namespace UiPath.ProcessMining.Core.Services.BpmnModel;

/// <summary>
/// Where a hybrid-mined process keeps its BPMN diagram and its stored process tree; either may be
/// missing.
/// </summary>
public record BpmnBlobStorageLocationDetails(BlobLocation? BpmnXmlLocation, BlobLocation? ProcessTreeLocation);
