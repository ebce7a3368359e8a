/*
 * Supplies the current principal id by reading it from the HTTP context of the request being
 * served, through the injected accessor, each time Id is read.
 */
using System.Diagnostics;
using Microsoft.AspNetCore.Http;
using UiPath.ProcessMining.Core.Common.Auth;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Middleware;

public class HttpContextPrincipalIdProvider : IPrincipalIdProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IHttpContextAccessor _httpContextAccessor;

    public HttpContextPrincipalIdProvider(IHttpContextAccessor httpContextAccessor)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    public PrincipalId Id => _httpContextAccessor.HttpContext.GetUserId();
}
