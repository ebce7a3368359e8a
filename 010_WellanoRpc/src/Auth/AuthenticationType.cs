namespace Wellano.Rpc.Auth;

/// <summary>
/// The first byte a client sends: how it will authenticate. The client code names the same byte
/// ConnectionType.
/// </summary>
public enum AuthenticationType : byte
{
    PlainAnonymous,
    TlsCustom,
    Negotiate,
    NegotiateCustom
}
