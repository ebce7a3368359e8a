/*
 * Merges the statuses of an app's dev and published stages into the single status shown for the
 * app. It also reads the EnumMember string attached to an AppStatus member.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// Extension methods for <see cref="AppStatus"/>.
/// </summary>
public static class AppStatusExt
{
    public static AppStatus GetDerivedAppStatus(
        AppStatus devStageStatus,
        AppStatus publishedStageStatus,
        bool ingestionExists
    )
    {
        // Arm order decides the result: the Created cases win first, then CreateFailed unless the
        // other side is Deleting, then Deleting, then Creating. For example, (CreateFailed,
        // Created) without ingestion gives CreateFailed, (Deleting, CreateFailed) gives Deleting,
        // and (Created, Deleted) throws.
        return (devStageStatus, publishedStageStatus) switch
        {
            (AppStatus.Creating, AppStatus.Created) when ingestionExists => AppStatus.Created,
            (AppStatus.Creating, AppStatus.Created) when !ingestionExists => AppStatus.Creating,
            (AppStatus.CreateFailed, AppStatus.Created) when ingestionExists => AppStatus.Created,
            (AppStatus.CreateFailed, not AppStatus.Deleting)
            or (not AppStatus.Deleting, AppStatus.CreateFailed) => AppStatus.CreateFailed,
            (AppStatus.Deleting, _) or (_, AppStatus.Deleting) => AppStatus.Deleting,
            (AppStatus.Creating, _) or (_, AppStatus.Creating) => AppStatus.Creating,
            _
                => devStageStatus == publishedStageStatus
                    ? devStageStatus
                    : throw new InvalidOperationException(
                        $"Cannot process an app with dev status {devStageStatus} and published status {publishedStageStatus}"
                    ),
        };
    }

    /// <summary>
    /// Gets the enum string value of this enum member
    /// </summary>
    public static string GetEnumMemberValue(AppStatus status)
    {
        // Looks the member up by its name, so a value with no named member makes First throw.
        var memberInfo = typeof(AppStatus).GetMember(status.ToString()).First();
        return memberInfo.GetCustomAttribute<EnumMemberAttribute>()!.Value;
    }
}
