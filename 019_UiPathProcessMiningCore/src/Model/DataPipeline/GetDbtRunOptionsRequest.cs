/*
 * Request pairing a DataPlatformKind with an output schema name; records compare by value, so
 * equal pairs are equal requests.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record GetDbtRunOptionsRequest(
    DataPlatformKind DataPlatformKind,
    string OutputSchema
);
