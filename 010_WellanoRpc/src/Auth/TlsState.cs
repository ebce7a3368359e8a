using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace Wellano.Common.Security;

/// <summary>
/// The server certificate check of one client TLS connection: the validation callback keeps why a
/// certificate was refused, so a failed handshake can say so.
/// </summary>
public sealed class TlsState
{
    public SslPolicyErrors Errors { get; private set; }

    public bool Validate(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors errors)
    {
        Errors = errors;
        return errors == SslPolicyErrors.None;
    }

    public void ThrowOnValidationFailureWithInner(Exception inner)
    {
        if (Errors != SslPolicyErrors.None)
        {
            throw new AuthenticationException($"The server certificate was refused: {Errors}", inner);
        }
    }
}

public static class SecureNetworkingFactory
{
    public static SslStream NewSslStream(TlsState state, Stream inner, bool leaveInnerStreamOpen,
        LocalCertificateSelectionCallback? selection, EncryptionPolicy policy) =>
        new(inner, leaveInnerStreamOpen, state.Validate, selection, policy);
}
