/*
 * Carries the request body for updating a tenant. Deserialization throws when any property except
 * Status is missing or null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UiPath.PlatformServices;

namespace UiPath.ProcessMining.Core.Dto.Tenants;

using Entities;

/// <summary>
/// Status is the only property without Required.Always, so a request may omit it.
/// </summary>
public record UpdateTenantRequestDto(
    [property: JsonProperty(Required = Required.Always)] string CallbackUrl,
    [property: JsonProperty(Required = Required.Always)] DateTime UpdatedTime,
    TenantStatus? Status,
    [property: JsonProperty(Required = Required.Always)] OrganizationId OrganizationId,
    [property: JsonProperty(Required = Required.Always)] Dictionary<string, string> Properties);
