/*
 * Declares field autodetection: merging existing and new mapping fields, and inferring CSV and
 * field settings from raw file bytes.
 */
using UiPath.ProcessMining.Core.Services.DataMapping;

namespace UiPath.ProcessMining.Core.Services.DataLoading;

public interface IAutodetectService
{
    IReadOnlyCollection<MappingField> CombineTableFields(IReadOnlyCollection<MappingField> existingFields, IReadOnlyCollection<MappingField> newFields);
    Task<AutodetectResponseDto> AutodetectCsvAndFieldSettings(byte[] content, AutoDetectRequestBaseDto request, CancellationToken cancellationToken);
}
