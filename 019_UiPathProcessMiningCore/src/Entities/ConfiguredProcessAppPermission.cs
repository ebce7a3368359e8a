/*
 * Records which actions one principal may take on one process app. Equality and hashing use only
 * the assignee id, the actions and the app id. The App and Assignee references never take part.
 */
using UiPath.ProcessMining.Core.Model.Permissions;
using ProcessAppActions = UiPath.ProcessMining.Core.Model.Permissions.ProcessAppActions;

namespace UiPath.ProcessMining.Core.Entities;

public class ConfiguredProcessAppPermission
{
    public ConfiguredProcessAppPermission() { }

    public ConfiguredProcessAppPermission(AppId appId, PrincipalId assigneeId, ProcessAppActions actions)
    {
        AssigneeId = assigneeId;
        Actions = actions;
        AppId = appId;
    }

    public AppId AppId { get; init; }
    public ProcessApp App { get; set; } = null!;

    public PrincipalId AssigneeId { get; init; }
    public Principal Assignee { get; init; } = null!;
    public ProcessAppActions Actions { get; set; }

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        // The exact type check means an instance of a derived class never equals a base instance,
        // even when the ids and actions match.
        return obj.GetType() == GetType() && Equals((ConfiguredProcessAppPermission) obj);
    }

    /// <summary>
    /// Actions has a setter and feeds this hash, so changing it changes the hash of an instance
    /// already held in a hashed collection.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine((AssigneeId, (int)Actions, AppId));

    private bool Equals(ConfiguredProcessAppPermission other) => AssigneeId.Equals(other.AssigneeId) && Actions == other.Actions && AppId.Equals(other.AppId);
}
