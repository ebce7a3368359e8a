/*
 * Holds one audit entry's tenant, user, entity id, details text and timestamp; the export variant
 * adds a type string.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Dto;

#pragma warning disable CS8618, CS9113
public class AuditDetailsDto
{
    public TenantId Tenant { get; init; }

    public PrincipalId User { get; init; }

    public Guid Entity { get; init; }

    public string Details { get; init; }

    public DateTime Timestamp { get; init; }
}
#pragma warning restore CS8618, CS9113

public class AuditExportDto : AuditDetailsDto
{
    /// <summary>
    /// null! only silences the nullable warning; the value stays null unless an initializer sets
    /// it.
    /// </summary>
    public string Type { get; init; } = null!;
}
