/*
 * Holds the signing key that PurgeJobClient trims to a preview for its log messages.
 */
namespace UiPath.ProcessMining.Core.Services.Purge;

public record S2SAuthentication
{
    public const string SectionName = "S2SAuthentications:PurgeJob";

    public string SigningKey { get; init; } = "error:";
}
