/*
 * Describes a tenant recovery request; Newtonsoft.Json throws during deserialization if any of its
 * five properties is absent.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Entities;
using UiPath.PlatformServices;

namespace UiPath.ProcessMining.Core.Dto.Tenants;

/// <summary>
/// Unlike the deletion request, the caller supplies the target Status, and it has no default.
/// </summary>
public record RecoverTenantRequestDto(
    [property: JsonProperty(Required = Required.Always)] string CallbackUrl,
    [property: JsonProperty(Required = Required.Always)] DateTime UpdatedTime,
    [property: JsonProperty(Required = Required.Always)] TenantStatus Status,
    [property: JsonProperty(Required = Required.Always)] OrganizationId OrganizationId,
    [property: JsonProperty(Required = Required.Always)] TenantId TenantId);
