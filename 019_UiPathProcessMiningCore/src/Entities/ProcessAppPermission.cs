using UiPath.ProcessMining.Core.Model.Permissions;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// The actions one user may take on one process app.
/// </summary>
public class ProcessAppPermission
{
    public AppId AppId { get; set; }
    public PrincipalId UserId { get; set; }
    public ProcessAppActions Actions { get; set; }
    public ProcessApp App { get; set; } = null!;
    public Principal User { get; set; } = null!;
}
