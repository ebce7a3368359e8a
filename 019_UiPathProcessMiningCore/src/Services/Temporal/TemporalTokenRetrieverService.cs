/*
 * Gets an access token from the injected credential for the one scope given at construction, with
 * a blocking call that cannot be cancelled.
 */
using Azure.Core;


using UiPath.ProcessMining.Core.Services;

namespace UiPath.ProcessMining.Core.Services.Temporal;

public class TemporalTokenRetrieverService : ITemporalTokenRetrieverService
{
    private readonly TokenCredential _credential;
    private readonly string _scope;

    public TemporalTokenRetrieverService(TokenCredential credential, string scope)
    {
        _credential = credential;
        _scope = scope;
    }

    /// <summary>
    /// Each call asks the credential again; the request context holds a one-element scope array.
    /// </summary>
    public AccessToken GetAccessToken() => _credential.GetToken(new TokenRequestContext([_scope]), CancellationToken.None);
}
