using UiPath.Services.Authentication;

namespace UiPath.Services.ClientAuthenticationModule;

public static class UiPathRequestContextExtensions
{
    /// <summary>
    /// A client for the service below baseUri whose requests carry the context's S2S token for
    /// scope. No request is sent here; the first call fetches the token.
    /// </summary>
    public static UiPathHttpClient GetUiPathHttpClientAsync(this IUiPathRequestContext context, Uri baseUri, string scope)
        => new(context, baseUri, scope);
}
