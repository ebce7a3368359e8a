/*
 * Holds container resource limits and requests as mutable string-to-string dictionaries.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record RunPodTaskParamsPodMetadataSpecContainerResources(
    IDictionary<string, string> Limits,
    IDictionary<string, string> Requests);
