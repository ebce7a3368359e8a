/*
 * Describes a tenant deletion request; Newtonsoft.Json throws during deserialization if any of its
 * five properties is absent from the payload.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Dto.Tenants;
/// <summary>
/// Because IsHardDelete is required, a payload without it is rejected rather than silently read as
/// false.
/// </summary>
public record DeleteTenantRequestDto(
    [property: JsonProperty(Required = Required.Always)] string CallbackUrl,
    [property: JsonProperty(Required = Required.Always)] TenantId TenantId,
    [property: JsonProperty(Required = Required.Always)] OrganizationId OrganizationId,
    [property: JsonProperty(Required = Required.Always)] DateTime DeletionTime,
    [property: JsonProperty(Required = Required.Always)] bool IsHardDelete);
