/*
 * Records for a datasink's id, data location and optional platform kind, plus a tenant-scoped
 * create request.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record DatasinkDto(DatasinkId Id, string DataLocation, DataPlatformKind? DataPlatformKind);
public record DatasinkCreateRequest(TenantId TenantId, DataPlatformKind? DataPlatformKind);
