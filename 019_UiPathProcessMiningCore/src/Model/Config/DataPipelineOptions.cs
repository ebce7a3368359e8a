/*
 * Two records bind a data pipeline base address and a signing key, each from its own configuration
 * section.
 */
namespace UiPath.ProcessMining.Core.Model.Config;

public record DataPipelineOptions
{
    public const string SectionName = "DataPipeline";

    public string BaseAddress { get; init; } = string.Empty;
}

public record DataPipelineSecretOptions
{
    public const string SectionName = "S2SAuthentications:LogsAndStatus";

    public string SigningKey { get; init; } = string.Empty;
}
