/*
 * Checks how tenant and user identity are read from the claims principal of the current HTTP
 * request. The tenant provider parses a TenantId claim unless a value was set on it explicitly.
 * Both providers reject unusable claims with a BadRequestException that carries a specific error
 * key.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging.Abstractions;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Middleware;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Tests;

public class RequestIdentityTests
{
    /// <summary>
    /// Builds a DefaultHttpContext whose user holds only the given claims; the second constructor
    /// argument is null!, so these lookups must not need it.
    /// </summary>
    private static HttpContextTenantIdProvider Provider(params Claim[] claims) => new(
        new HttpContextAccessor { HttpContext = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity(claims)) } },
        null!, NullLogger<HttpContextTenantIdProvider>.Instance);

    [Fact]
    public void The_tenant_comes_from_the_token_until_it_is_overridden()
    {
        var fromToken = TenantId.New();
        var provider = Provider(new Claim("TenantId", fromToken.Value.ToString()));
        Assert.Equal(fromToken, provider.GetTenantId());

        var overridden = TenantId.New();
        // The value set here takes precedence over the claim for later GetTenantId calls on the
        // same provider.
        provider.SetTenantId(overridden);
        Assert.Equal(overridden, provider.GetTenantId());
    }

    [Fact]
    public void A_request_without_tenant_or_user_claims_is_rejected()
    {
        // A TenantId claim that is present but is not a GUID still fails, with the BadTenant key.
        var provider = Provider(new Claim("TenantId", "not-a-guid"));
        Assert.Equal(ErrorMessageKeys.BadTenant, Assert.Throws<BadRequestException>(() => provider.GetTenantId()).ErrorMessageKey);

        // An empty DefaultHttpContext has no claims at all, so reading Id throws with
        // InvalidPrincipalId.
        var users = new HttpContextPrincipalIdProvider(new HttpContextAccessor { HttpContext = new DefaultHttpContext() });
        Assert.Equal(ErrorMessageKeys.InvalidPrincipalId, Assert.Throws<BadRequestException>(() => users.Id).ErrorMessageKey);
    }
}
