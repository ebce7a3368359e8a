/*
 * Immutable result of an app upload: its id, app details, input and optional table names, and data
 * mapping.
 */
using UiPath.ProcessMining.Core.Services.DataMapping;

namespace UiPath.ProcessMining.Core.Dto;

public record AppUploadResultDto(
    string UploadId,
    string AppName,
    string AppDescription,
    string AppType,
    List<string> InputFiles,
    List<string> OptionalTables,
    DataMappingDto DataMapping,
    bool? HasTransactionsConfigured);
