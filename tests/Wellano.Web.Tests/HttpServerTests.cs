using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Tests.Core;
using Tests.Core.Builder;
using Tests.Core.Stores;
using Wellano.Common.VersionHistory;
using Wellano.Io;
using Wellano.Licensing;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Authentication;
using Wellano.Runtime;
using Wellano.Web.Authentication;
using Wellano.Web.ResponseTypes;
using Wellano.Web.Server;
using HttpMethod = Wellano.Web.HttpMethod;

namespace Wellano.Web.Tests;

public class HttpServerTests
{
    /// <summary>Tests.Core's environment builder, handing out the server and user stores the web worker reads.</summary>
    private sealed class WebEnvironmentBuilder() : TestEnvironmentBuilder<WebEnvironmentBuilder, WebGeneralSettings>(LicenseProduct.XU)
    {
        public ServerEnvironment BuildServer() => new(BuildServerStores(), BuildStatisticsStore(), BuildUserStores(), new LogDummy());
    }

    /// <summary>Feeds the request a few bytes per read and keeps what the server writes.</summary>
    private sealed class TestChannel(byte[] input, bool secure) : IChannel
    {
        private readonly MemoryStream input = new(input);
        public MemoryStream Output { get; } = new();
        /// <summary>
        /// Caps every read at 7 bytes, so request lines, headers and bodies arrive split across
        /// reads and the server has to join them.
        /// </summary>
        public ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken c) => input.ReadAsync(buffer[..Math.Min(buffer.Length, 7)], c);
        public async ValueTask<int> WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken c) { await Output.WriteAsync(buffer, c); return buffer.Length; }
        public ValueTask FlushAsync(CancellationToken c) => ValueTask.CompletedTask;
        /// <summary>
        /// This decides whether the connection counts as TLS; the sign-in tests depend on it.
        /// </summary>
        public bool IsSecure() => secure;
    }

    /// <summary>The server's web worker with an endpoint that answers each request with its own body, behind the server's sign-in.</summary>
    private sealed class EchoWorker(RuntimeEnvironment env, ServerEnvironment server, TransferEncoding encoding)
        : WebWorkerBase<WebGeneralSettings>(new Runtime.TeltaRa.TeltaRa(null, null!, null!, null!), env, default, new VersionNumber("1.0.0.0"), server, "echo"), IAppContext, IEndpoint
    {
        private HttpRequestInfo request = null!;
        public IServerApplication GenerateApp(HttpSettings settings) => this;
        /// <summary>
        /// Keeps the request so ProcessAsync can read its body.
        /// </summary>
        protected override IEndpoint BuildEndpoint(HttpRequestInfo req, LogWithSource log) { request = req; return this; }
        /// <summary>
        /// The endpoint asks for no sign-in of its own, so any credential check comes from the
        /// server's permissions.
        /// </summary>
        public EndpointMetadata GetMetadata() => new(AuthMode.ServerNone, Privilege.Read);
        Task<AuthorizationResult> IEndpoint.AuthenticateAsync(CancellationToken c) => throw new NotSupportedException();
        /// <summary>
        /// Throwing here makes any test that reaches these calls fail.
        /// </summary>
        public Task<AuthorizationResult> AuthorizeAsync(AccessControl ac, CancellationToken c) => throw new NotSupportedException();
        public async Task<IWritePayload> ProcessAsync(IServerApplication.ReadBodyAsync read, CancellationToken c)
        {
            var body = new MemoryStream();
            await foreach (var part in read(request, c))
                body.Write(part.Span);
            // Rewind, or the response would send nothing after the length it announces.
            body.Position = 0;
            return new BinaryResponse<MemoryStream>(new ResponseInfo { ContentLength = body.Length, TransferEncoding = encoding }, body, true, ContentType.TextPlainUtf8);
        }
        Task IEndpoint.CleanUpAsync() => Task.CompletedTask;
    }

    private static async Task<string> ServeAsync(WebEnvironmentBuilder builder, TransferEncoding encoding, string requests, bool secure = false)
    {
        var channel = new TestChannel(Encoding.ASCII.GetBytes(requests), secure);
        var worker = new EchoWorker(builder.Build(), builder.BuildServer(), encoding);
        // RunAsync has to return once the input is used up, or every test here would hang.
        await new HttpServerBuilder(worker, new HttpSettings("www"), new LogDummy()).Build(channel).RunAsync(default);
        return Encoding.ASCII.GetString(channel.Output.ToArray());
    }

    private static async Task<HttpResponse> SendAsync(WebEnvironmentBuilder builder, HttpRequest request, bool secure)
    {
        var wire = new MemoryStream();
        // The request is built by the client's own writer and the reply parsed by its reader, so
        // both sides use the same wire format.
        await wire.AsChannel().SendRequestAsync(request, default);
        var response = await ServeAsync(builder, TransferEncoding.None, Encoding.ASCII.GetString(wire.ToArray()), secure);
        return await new MemoryStream(Encoding.ASCII.GetBytes(response)).AsChannel().ReadResponseAsync(default);
    }

    [Fact]
    public async Task RequestsOnOneConnectionGetTheirBodiesBackWithContentLength()
    {
        // Content-Length is what separates the first body from the second request. The second
        // request has no Host header and is still answered.
        var response = await ServeAsync(new WebEnvironmentBuilder(), TransferEncoding.None,
            "POST /echo HTTP/1.1\r\nHost: server:8065\r\nContent-Length: 5\r\n\r\nhello" +
            "POST /echo HTTP/1.1\r\nContent-Length: 3\r\n\r\nabc");
        // Splitting gives the text before the first status line plus one part per response: 3
        // parts for 2 requests.
        var parts = response.Split("HTTP/1.1 200 ");
        Assert.Equal(3, parts.Length);
        Assert.Contains("Content-Length: 5\r\n", parts[1]);
        Assert.EndsWith("\r\n\r\nhello", parts[1]);
        Assert.EndsWith("Content-Length: 3\r\n\r\nabc", parts[2]);
    }

    [Fact]
    public async Task ChunkedResponseEndsWithTheZeroChunk()
    {
        var response = await ServeAsync(new WebEnvironmentBuilder(), TransferEncoding.Chunked, "POST /echo HTTP/1.1\r\nContent-Length: 11\r\n\r\nhello world");
        Assert.StartsWith("HTTP/1.1 200 ", response);
        Assert.Contains("Transfer-Encoding: chunked\r\n", response);
        // B is 11 in hex, the body's length. The zero-length chunk and the empty line after it end
        // the body.
        Assert.EndsWith("\r\n\r\nB\r\nhello world\r\n0\r\n\r\n", response);
    }

    [Fact]
    public async Task MalformedRequestGetsBadRequestAndEndsTheConnection()
    {
        // "GET" alone is no valid request line. The valid request after it gets no response,
        // because the connection ends at the first error.
        var response = await ServeAsync(new WebEnvironmentBuilder(), TransferEncoding.None, "GET\r\n\r\nGET / HTTP/1.1\r\n\r\n");
        Assert.StartsWith("HTTP/1.1 400 ", response);
        // Drops the empty text before the first status line.
        Assert.Single(response.Split("HTTP/1.1 ")[1..]);
    }

    [Fact]
    public async Task RestrictedServerAcceptsTheStoredPasswordOverTlsOnly()
    {
        // The stored hash uses the same salt, 32-byte length, 1000 iterations and SHA-1 that
        // sign-in must use to verify it.
        var salt = RandomNumberGenerator.GetBytes(16);
        var builder = new WebEnvironmentBuilder()
            .WithServer(s => s.WithPermissions(p => (p.IsRestricted, p.Users) = (true, [new PermissionEntry("bob", Privilege.Read)])))
            .WithUsers([("bob", u => u.Default().WithCredentials(c =>
                (c.Salt, c.Iterations, c.Algorithm, c.Password) = (salt, 1000, HashAlgorithmName.SHA1, Pbkdf2Hash.Compute("secret", salt, 32, 1000, HashAlgorithmName.SHA1))))]);
        HttpRequest Request(string user, string password) => new(HttpMethod.Post, new Uri("http://server/echo"), "hi"u8.ToArray())
            { Headers = { ["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password)) } };

        // The right password over TLS gets 200 and the echoed body.
        var accepted = await SendAsync(builder, Request("bob", "secret"), secure: true);
        Assert.Equal((HttpStatusCode.OK, "hi"), (accepted.StatusCode, accepted.Content));
        // The password check is case-sensitive.
        Assert.Equal(HttpStatusCode.Unauthorized, (await SendAsync(builder, Request("bob", "Secret"), secure: true)).StatusCode);
        // An unknown user gets the same 401 as a wrong password.
        Assert.Equal(HttpStatusCode.Unauthorized, (await SendAsync(builder, Request("eve", "secret"), secure: true)).StatusCode);
        // The same valid credentials over a channel without TLS get 400, not 401.
        Assert.Equal(HttpStatusCode.BadRequest, (await SendAsync(builder, Request("bob", "secret"), secure: false)).StatusCode);
    }

    [Fact]
    public async Task RestrictedServerForbidsASignedInUserWithoutPermissionEntry()
    {
        var salt = RandomNumberGenerator.GetBytes(16);
        var builder = new WebEnvironmentBuilder()
            .WithServer(s => s.WithPermissions(p => (p.IsRestricted, p.Users) = (true, [new PermissionEntry("bob", Privilege.Read)])))
            .WithUsers([("carol", u => u.Default().WithCredentials(c =>
                (c.Salt, c.Iterations, c.Algorithm, c.Password) = (salt, 1000, HashAlgorithmName.SHA1, Pbkdf2Hash.Compute("secret", salt, 32, 1000, HashAlgorithmName.SHA1))))]);
        var request = new HttpRequest(HttpMethod.Post, new Uri("http://server/echo"), "hi"u8.ToArray())
            { Headers = { ["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("carol:secret")) } };

        // Carol's password is right, but she has no permission entry, so the answer is 403 rather
        // than 401.
        Assert.Equal(HttpStatusCode.Forbidden, (await SendAsync(builder, request, secure: true)).StatusCode);
    }

    [Fact]
    public async Task HeadersAreKnownUnderATurkishCulture()
    {
        var salt = RandomNumberGenerator.GetBytes(16);
        var builder = new WebEnvironmentBuilder()
            .WithServer(s => s.WithPermissions(p => (p.IsRestricted, p.Users) = (true, [new PermissionEntry("bob", Privilege.Read)])))
            .WithUsers([("bob", u => u.Default().WithCredentials(c =>
                (c.Salt, c.Iterations, c.Algorithm, c.Password) = (salt, 1000, HashAlgorithmName.SHA1, Pbkdf2Hash.Compute("secret", salt, 32, 1000, HashAlgorithmName.SHA1))))]);
        var request = new HttpRequest(HttpMethod.Post, new Uri("http://server/echo"), "hi"u8.ToArray())
            { Headers = { ["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("bob:secret")) } };

        var culture = CultureInfo.CurrentCulture;
        // Under tr-TR, "i" and "I" do not map to each other under culture-aware case rules. Header
        // names such as Authorization must still match, so header lookup has to use invariant
        // comparison.
        CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
        try
        {
            var response = await SendAsync(builder, request, secure: true);
            Assert.Equal((HttpStatusCode.OK, "hi"), (response.StatusCode, response.Content));
        }
        finally
        {
            // Restore the culture so it does not leak into code that runs later on this flow.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void QueryEndingWithAmpersandGivesItsParameters()
    {
        // The trailing "&" adds no parameter, and "b" without "=" gets an empty value.
        Assert.Equal([("a", "1"), ("b", "")], new HttpRequestInfo { Target = "/echo?a=1&b&" }.UriParameters);
    }

    [Fact]
    public async Task BasicAuthenticationAcceptsTheStoredPasswordOnly()
    {
        var dir = Directory.CreateTempSubdirectory("web-").FullName;
        try
        {
            var log = new LogDummy();
            var users = new Wellano.Persistence.PathMappings.DirectoryPathMapping(dir);
            var salt = RandomNumberGenerator.GetBytes(16);
            // Only the credential file is written; BasicAuthentication reads it through the same
            // directory mapping.
            await new UserCredentialStore(log, users).PutAsync(Wellano.Persistence.Core.ValidPath.FromRawName("bob"), FileMode.Create,
                new Wellano.Persistence.UserCredentials { Salt = salt, Iterations = 1000, Password = Pbkdf2Hash.Compute("secret", salt, 32, 1000, HashAlgorithmName.SHA1) }, default);
            var auth = new BasicAuthentication(users, log);
            Assert.True((await auth.AuthenticateAsync("bob", "secret", default)).IsSuccess());
            Assert.Equal(AuthenticationState.InvalidCredentials, (await auth.AuthenticateAsync("bob", "Secret", default)).State);
            // A wrong password and an unknown user give the same state.
            Assert.Equal(AuthenticationState.InvalidCredentials, (await auth.AuthenticateAsync("eve", "secret", default)).State);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
