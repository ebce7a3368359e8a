/*
 * Each getter parses one token claim as a Guid. The tenant and organization getters throw
 * BadRequestException when the claim is missing or is not a Guid, unless the fallback overload is
 * used.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using UiPath.ProcessMining.Core.Common.Constants;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Common.Auth;

/// <summary>
/// Reads the caller's tenant, organization and user ids from the request's token claims.
/// </summary>
public static class HttpContextExtensions
{
    public static TenantId GetTenantId(this HttpContext context) =>
        TryGetGuid(context, ProcessMiningClaims.TenantId, out var id) ? new TenantId(id) : throw new BadRequestException(ErrorMessageKeys.BadTenant);

    public static TenantId GetTenantId(this HttpContext context, TenantId fallback) =>
        TryGetGuid(context, ProcessMiningClaims.TenantId, out var id) ? new TenantId(id) : fallback;

    public static OrganizationId GetOrganizationId(this HttpContext context) =>
        TryGetGuid(context, ProcessMiningClaims.AccountId, out var id) ? new OrganizationId(id) : throw new BadRequestException(ErrorMessageKeys.BadOrganization);

    /// <summary>
    /// A null context throws the same exception as a missing claim. "sub" is tried before the name
    /// identifier claim.
    /// </summary>
    public static PrincipalId GetUserId(this HttpContext? context) =>
        context is not null && (TryGetGuid(context, "sub", out var id) || TryGetGuid(context, ClaimTypes.NameIdentifier, out id))
            ? new PrincipalId(id)
            : throw new BadRequestException(ErrorMessageKeys.InvalidPrincipalId);

    private static bool TryGetGuid(HttpContext context, string claimType, out Guid value)
    {
        value = Guid.Empty;
        // A missing claim gives a null value, which TryParse rejects, so absent and malformed
        // claims both yield false with Guid.Empty.
        return Guid.TryParse(context.User.FindFirst(claimType)?.Value, out value);
    }
}
