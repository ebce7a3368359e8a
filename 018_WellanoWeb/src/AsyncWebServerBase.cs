/*
 * Serves one accepted client socket. It turns on TCP keep-alive, and it wraps the connection in
 * TLS when the client reached the secure port and TLS is enabled. It then runs a server built by
 * the injected builder over the resulting stream until that server finishes. The constructor loads
 * the certificate once, and Dispose releases it.
 */
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Net;
using Wellano.Net.Server;
using Wellano.Security;
using Wellano.Server.Common;
using static System.FormattableString;

namespace Wellano.Web;

public readonly struct AsyncWebServerBase : IDisposable
{
  private readonly WebGeneralSettings         generalSettings;
  private readonly TlsSettings                tlsSettings;
  private readonly System.Security.Cryptography.X509Certificates.X509Certificate2? serverCertificate;
  private readonly IServerBuilder             serverBuilder;
  private          ILog                       Logger { get; }

  public AsyncWebServerBase(IServerBuilder builder, WebGeneralSettings generalSettings, TlsSettings tlsSettings, ILog logger)
  {
    this.Logger = logger;

    this.generalSettings = generalSettings;
    this.tlsSettings = tlsSettings;
    this.serverBuilder = builder;

    // With TLS on, a missing certificate fails construction with AuthenticationException instead
    // of failing later for each client.
    if (tlsSettings.TlsEnabled)
    {
      var cert = tlsSettings.CertificateInfo;
      this.serverCertificate = cert.RetrieveCertificate()
        ?? throw new AuthenticationException("Missing certificate for TLS encryption");
    }
    else
    {
      this.serverCertificate = null;
    }
  }

  public async Task ServeClientAsync(Socket sock, CancellationToken serverShutdownToken)
  {
    var networkStream = new NetworkStream(sock);
    Stream stream = networkStream;

    try
    {
      try
      {
        TcpKeepAlive ka = new TcpKeepAlive();
        ka.Set(sock);

        var endpoint = (System.Net.IPEndPoint) sock.LocalEndPoint!;

        AsyncChannel channel;
        // The local port decides: with SecurePort 443 and TLS on, a client on port 80 stays plain
        // and a client on port 443 gets a TLS handshake.
        if (endpoint.Port == this.generalSettings.SecurePort && this.tlsSettings.TlsEnabled)
        {
          if (this.serverCertificate == null)
            throw new InvalidOperationException("Cannot attempt to establish a secure connection. No TLS certificate is configured.");

          var sslStream = new SslStream(stream);
          var serverCert = this.serverCertificate;
          await sslStream.AuthenticateAsServerAsync(serverCert);
          // Replacing stream makes the builder and the finally block use the SslStream, whose
          // disposal by default also disposes the wrapped NetworkStream.
          stream = sslStream;
          channel = new AsyncChannel(sslStream);
        }
        else
        {
          channel = new AsyncChannel(networkStream);
        }

        IServer server;
        if (this.serverBuilder.SupportsChannels())
        {
          server = this.serverBuilder.Build<StreamChannel>(stream.AsChannel());
        }
        else
        {
          server = this.serverBuilder.Build(stream);
        }
        await server.RunAsync(serverShutdownToken);
      }
      catch(Exception e)
      {
        // Every exception, handshake failures included, is logged and swallowed, so the returned
        // task completes normally.
        this.Logger.WithSource(nameof(AsyncWebServerBase))
          .Err($"An error occured while processing the client.", e);
      }
    }
    finally
    {
      await stream.DisposeAsync();
    }
  }

  /// <summary>
  /// Copies of this struct share one certificate reference, so disposing any copy disposes the
  /// certificate for all of them.
  /// </summary>
  public void Dispose()
  {
    this.serverCertificate?.Dispose();
  }

}
