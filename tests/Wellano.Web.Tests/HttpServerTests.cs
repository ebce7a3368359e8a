using System.Text;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Web.Authentication;

namespace Wellano.Web.Tests;

public class HttpServerTests
{
    /// <summary>Feeds the request a few bytes per read and keeps what the server writes.</summary>
    private sealed class TestChannel(string input) : IChannel
    {
        private readonly MemoryStream input = new(Encoding.ASCII.GetBytes(input));
        public MemoryStream Output { get; } = new();
        public ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken c) => input.ReadAsync(buffer[..Math.Min(buffer.Length, 7)], c);
        public async ValueTask<int> WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken c) { await Output.WriteAsync(buffer, c); return buffer.Length; }
        public ValueTask FlushAsync(CancellationToken c) => ValueTask.CompletedTask;
        public bool IsSecure() => false;
    }

    /// <summary>Answers each request with its own body.</summary>
    private sealed class EchoApp(TransferEncoding encoding) : IAppContext, IServerApplication
    {
        private byte[] body = [];
        public IServerApplication GenerateApp(HttpSettings settings) => this;
        public Task<AuthorizationResult> AuthenticateAsync(HttpRequestInfo request, CancellationToken c) => Task.FromResult(AuthorizationResult.Success);
        public async Task<ResponseInfo> ProcessAsync(IServerApplication.ReadBodyAsync read, HttpRequestInfo request, CancellationToken c)
        {
            var ms = new MemoryStream();
            await foreach (var part in read(request, c))
                ms.Write(part.Span);
            body = ms.ToArray();
            return new ResponseInfo { ContentType = ContentType.TextPlainUtf8, ContentLength = body.Length, TransferEncoding = encoding };
        }
        public Task WriteAsync(HttpRequestInfo request, Stream stream, CancellationToken c) => stream.WriteAsync(body, 0, body.Length, c);
        public Task CleanUpAsync() => Task.CompletedTask;
    }

    private static async Task<string> ServeAsync(TransferEncoding encoding, string requests)
    {
        var channel = new TestChannel(requests);
        await new HttpServerBuilder(new EchoApp(encoding), new HttpSettings("www"), new NullLogger()).Build(channel).RunAsync(default);
        return Encoding.ASCII.GetString(channel.Output.ToArray());
    }

    [Fact]
    public async Task RequestsOnOneConnectionGetTheirBodiesBackWithContentLength()
    {
        var response = await ServeAsync(TransferEncoding.None,
            "POST /echo HTTP/1.1\r\nHost: server:8065\r\nContent-Length: 5\r\n\r\nhello" +
            "POST /echo HTTP/1.1\r\nContent-Length: 3\r\n\r\nabc");
        var parts = response.Split("HTTP/1.1 200 ");
        Assert.Equal(3, parts.Length);
        Assert.Contains("Content-Length: 5\r\n", parts[1]);
        Assert.EndsWith("\r\n\r\nhello", parts[1]);
        Assert.EndsWith("Content-Length: 3\r\n\r\nabc", parts[2]);
    }

    [Fact]
    public async Task ChunkedResponseEndsWithTheZeroChunk()
    {
        var response = await ServeAsync(TransferEncoding.Chunked, "POST /echo HTTP/1.1\r\nContent-Length: 11\r\n\r\nhello world");
        Assert.StartsWith("HTTP/1.1 200 ", response);
        Assert.Contains("Transfer-Encoding: chunked\r\n", response);
        Assert.EndsWith("\r\n\r\nB\r\nhello world\r\n0\r\n\r\n", response);
    }

    [Fact]
    public async Task MalformedRequestGetsBadRequestAndEndsTheConnection()
    {
        var response = await ServeAsync(TransferEncoding.None, "GET\r\n\r\nGET / HTTP/1.1\r\n\r\n");
        Assert.StartsWith("HTTP/1.1 400 ", response);
        Assert.Single(response.Split("HTTP/1.1 ")[1..]);
    }

    [Fact]
    public async Task BasicAuthenticationAcceptsTheStoredPasswordOnly()
    {
        var dir = Directory.CreateTempSubdirectory("web-").FullName;
        try
        {
            var log = new LoggerCustom(_ => { });
            log.Start(DateTime.UtcNow);
            var users = new Wellano.Persistence.PathMappings.DirectoryPathMapping(dir);
            var salt = System.Security.Cryptography.RandomNumberGenerator.GetBytes(16);
            await new UserCredentialStore(log, users).PutAsync(Wellano.Persistence.Core.ValidPath.FromRawName("bob"), FileMode.Create,
                new Wellano.Persistence.UserCredentials { Salt = salt, Iterations = 1000, Password = Wellano.Persistence.Authentication.Pbkdf2Hash.Compute("secret", salt, 32, 1000, System.Security.Cryptography.HashAlgorithmName.SHA1) }, default);
            var auth = new BasicAuthentication(users, log);
            Assert.True((await auth.AuthenticateAsync("bob", "secret", default)).IsSuccess());
            Assert.Equal(AuthenticationState.InvalidCredentials, (await auth.AuthenticateAsync("bob", "Secret", default)).State);
            Assert.Equal(AuthenticationState.InvalidCredentials, (await auth.AuthenticateAsync("eve", "secret", default)).State);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
