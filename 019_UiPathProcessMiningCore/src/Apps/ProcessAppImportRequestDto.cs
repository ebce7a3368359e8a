/*
 * Init-only request record for importing a process app identified by UploadId, with its name,
 * description, optional data mapping and configured transactions.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.DataMapping;

namespace UiPath.ProcessMining.Core.Apps;

public record ProcessAppImportRequestDto 
{
    public string Name { get; init; } = string.Empty;

    public string Description { get; init; } = string.Empty;

    public string UploadId { get; init; } = string.Empty;

    public DataMappingDto? DataMapping { get; init; } = null!;

    public IEnumerable<ConfiguredTransactionDto> Transactions { get; init; } = Array.Empty<ConfiguredTransactionDto>();
}
