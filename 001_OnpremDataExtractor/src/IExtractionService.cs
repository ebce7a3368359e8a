using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace OnpremDataExtractor;

/// <summary>
/// One connection's side of the agent: checks and registers the source, lists its tables and runs
/// the extractions a heartbeat hands over.
/// </summary>
public interface IExtractionService
{
    Task<bool> RegisterOrUpdateConnectionAsync();

    Task<ConnectionTablesDto> GetTableMetadataAsync();

    Task<ExtractionStatus> RunExtractionsAsync(ExtractionJobDto extraction, Uri azureBlobUri);
}
