/*
 * Request record carrying a schema string, and response record returning a DatasetId.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record GetOrCreateDatasetRequestDto(string Schema);
public record GetOrCreateDatasetResponseDto(DatasetId Id);
