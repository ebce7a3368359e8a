/*
 * Carries the request body for creating a tenant. Newtonsoft.Json deserialization throws when any
 * of the six properties is missing or null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Dto.Tenants;

using Entities;

/// <summary>
/// The tenant and organization identifiers are typed values rather than plain strings.
/// </summary>
public record CreateTenantRequestDto(
    [property: JsonProperty(Required = Required.Always)] string CallbackUrl,
    [property: JsonProperty(Required = Required.Always)] TenantId TenantId,
    [property: JsonProperty(Required = Required.Always)] OrganizationId OrganizationId,
    [property: JsonProperty(Required = Required.Always)] string ServiceType,
    [property: JsonProperty(Required = Required.Always)] DateTime CreationTime,
    [property: JsonProperty(Required = Required.Always)] Dictionary<string, string> Properties);
