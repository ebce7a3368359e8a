namespace Wellano.Rpc.Auth;

/// <summary>
/// The authentication steps whose names serve as log sources.
/// </summary>
public enum ResultCodes
{
    PlainAnonymousAuthentication,
    CustomAuthentication
}
