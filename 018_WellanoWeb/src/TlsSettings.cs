using Wellano.Security;

namespace Wellano.Net.Server;

/// <summary>
/// Whether a web server encrypts its secure port, and the certificate it does so with.
/// </summary>
public sealed class TlsSettings
{
    public bool TlsEnabled { get; set; }

    public CertificateInfo CertificateInfo { get; set; } = new();
}
