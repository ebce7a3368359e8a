/*
 * Record pairing a tenant and stage id with name, schema, warehouse and data platform list.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record EltWorkspaceDto(TenantId TenantId, StageId Id, string Name, string SchemaName, string WarehouseName, DataPlatformDto[] DataPlatforms);
