namespace Wellano.Rpc.Auth;

/// <summary>
/// The status byte the server answers each authentication step with.
/// </summary>
public enum AuthenticationStatus : byte
{
    Ok,
    AuthenticationTypeDisabled,
    CredentialsInvalid,
    UserLocked,
    AccessDenied,
    TlsNoCertificate,
    TlsNoPrivateKey
}
