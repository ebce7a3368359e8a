/*
 * Reads the current materialization details, and the ingestion version set of a process, both
 * asynchronously and cancellable.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Versioning.VersionSet;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

public interface IMaterializationDetailsService
{
    public Task<MaterializationDetailsDto> GetMaterializationDetails(CancellationToken cancellationToken);
    public Task<PmtIngestionVersionSet> GetPmtIngestionVersion(ProcessId processId, CancellationToken cancellationToken);
}
