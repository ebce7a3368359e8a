using UiPath.ProcessMining.Core.Constants;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// One audit trail row: who did what to which entity of which tenant, and when.
/// </summary>
public class Audit
{
    public Guid Id { get; set; }
    public DateTime Timestamp { get; set; }
    public string Action { get; set; } = null!;
    public string Category { get; set; } = null!;
    public string Details { get; set; } = null!;
    public string DetailsJSON { get; set; } = null!;
    public Guid Entity { get; set; }
    public EntityType EntityType { get; set; }
    public TenantId Tenant { get; set; }
    public PrincipalId User { get; set; }
}
