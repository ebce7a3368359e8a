/*
 * Session record holding workspace id, warehouse, schema, tenant and data platforms, with lookup
 * of a platform by kind.
 */
using System;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record SessionDto(
    Guid EltWorkspaceId,
    string WarehouseName,
    string SchemaName,
    TenantId TenantId,
    DataPlatformDto[] DataPlatforms)
{
    public DataPlatformDto GetFirstDataPlatformByKind(DataPlatformKind? kind)
    {
        // A null kind matches the first platform; with no match or an empty array, Array.Find
        // returns the type's default.
        return Array.Find(this.DataPlatforms, d => !kind.HasValue || d.Kind == kind.Value);
    }
}
