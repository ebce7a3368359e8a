namespace UiPath.ProcessMining.Core.Model.Config;

/// <summary>
/// The credentials timeout is derived, not bound: with the defaults it is 1 hour plus 5 minutes, 65
/// minutes.
/// </summary>
public class EltEditorOptions
{
    public const string SectionName = "EltEditor";

    /// <summary>
    /// The timeout for the build.
    /// </summary>
    public TimeSpan BuildTimeout { get; init; } = TimeSpan.FromHours(1);

    /// <summary>
    /// The extra time to wait for the credentials snapshot to be synced.
    /// </summary>
    public TimeSpan ExtraCredentialsTime { get; init; } = TimeSpan.FromMinutes(5);

    /// <summary>
    /// The timeout for the credentials snapshot to be synced.
    /// </summary>
    public TimeSpan CredentialsTimeout => BuildTimeout + ExtraCredentialsTime;
}
