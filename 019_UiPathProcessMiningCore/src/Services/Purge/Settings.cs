/*
 * Groups the service base address, certificate trust flag, five-minute timeout and retry count
 * (30) under one configuration section name.
 */
namespace UiPath.ProcessMining.Core.Services.Purge;

public record Settings
{
    public const string SectionName = "ProcessMiningService";

    public Uri BaseUrl { get; init; } = new("error:");
    public bool TrustAllCertificates { get; init; } = false;
    public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(5);
    public int RetryCount { get; set; } = 30;
}
