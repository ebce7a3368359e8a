/*
 * Reads the process model, and a global layout of a given metadata type, for an ingestion version
 * set, both asynchronously.
 */
using UiPath.ProcessMining.Contracts.Pmt;
using UiPath.ProcessMining.Contracts.Pmt.Tables.ProcessMetadata;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Mining;

public interface IMiningQueryService
{
    Task<ProcessModelDto> GetProcessModelAsync(IngestionVersionSet ingestionVersion, CancellationToken cancellationToken);
    Task<GlobalLayoutDto> GetGlobalLayoutAsync(IngestionVersionSet ingestionVersion, MetadataType type, CancellationToken cancellationToken);
}
