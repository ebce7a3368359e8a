/*
 * Serves one client stream that begins with an HTTP request to switch to WebSocket. RunAsync feeds
 * the bytes it reads to the HTTP parser, and ProcessAsync authenticates the request with a fresh
 * application from the context, checks the upgrade headers and writes back a status line and
 * headers. A failed authentication or a bad upgrade request ends the connection. An accepted one
 * wraps the same stream in a WebSocket and hands it to the application as a channel, then closes
 * the socket when the application returns.
 */
namespace Wellano.Web.WebSockets
{
    using System;
    using System.Net.WebSockets;
    using System.Runtime.ExceptionServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    using Wellano.Io;
    using Wellano.Logging;
    using Wellano.Net;
    using Wellano.Web.Error;

    using ValbetiaLog = Wellano.Logging.ILog;
    using ValbetiaStream = System.IO.Stream;

    public class WebSocketServer : IServer
    {
        /// <summary>
        /// Handshake is the first member and therefore the starting value of State; switching to
        /// Disconnected ends the read loop in RunAsync.
        /// </summary>
        private enum ServerState
        {
            Handshake,
            Disconnected,
        }

        private readonly IWebSocketAppContext context;

        private ServerState State { get; set; }

        private ValbetiaStream Client { get; set; }

        private WebSocket Socket { get; set; }

        private ValbetiaHttpParser Parser { get; set; }

        private HttpRequestInfo requestInfo;

        private readonly LogWithSource log;

        public WebSocketServer(ValbetiaStream s, IWebSocketAppContext context, ValbetiaLog l)
        {
            this.Client = s;
            this.context = context;
            this.log = l.WithSource("WebSocketServer");
        }

        /// <summary>
        /// Only raw streams are served, which matches the builder's SupportsChannels returning
        /// false.
        /// </summary>
        public Task RunAsync(AsyncChannel stream, CancellationToken cancellationToken) => throw new InvalidOperationException();

        public async Task RunAsync(CancellationToken cancellationToken)
        {
            this.Parser = new ValbetiaHttpParser();
            // ProcessAsync later authenticates and answers using the request object returned here.
            this.requestInfo = this.Parser.Reset();

            var buffer = new byte[8192];

            // A zero-length read, an IOException or cancellation leaves the loop. Other exceptions
            // are logged and reading continues, unless State is already Disconnected, as
            // HandleWebSocketCommunicationAsync sets it before rethrowing.
            while (this.State == ServerState.Handshake && !cancellationToken.IsCancellationRequested)
            {
                try
                {
                    var size = await this.Client.ReadAsync(buffer, cancellationToken);
                    if (size <= 0)
                        break;

                    var segment = new ArraySegment<byte>(buffer, 0, size);

                    await this.ProcessAsync(segment, cancellationToken);
                }
                catch (System.IO.IOException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    this.log.Err($"{ex.Message}");
                }
            }
        }

        private async Task ProcessAsync(ArraySegment<byte> arraySegment, CancellationToken cancellationToken)
        {
            using var chunks = this.Parser.Parse(arraySegment).GetEnumerator();

            // Bytes that yield no chunk from the parser produce no response, and the loop goes
            // back to reading.
            if (chunks.MoveNext())
            {
                var req = this.requestInfo;
                // A new application is created for each handshake and, once the upgrade is
                // accepted, it owns the WebSocket session.
                var app = this.context.GenerateApp();

                var authenticationResult = await app.AuthenticateAsync(req, cancellationToken);

                HttpResponseInfo resp;
                var upgradeRejected = false;

                if (authenticationResult.IsSuccess())
                {
                    ResponseInfo responseInfo;
                    try
                    {
                        responseInfo = ProcessRequest(req);
                    }
                    catch (HttpException)
                    {
                        // A header validation failure becomes a 400 Bad Request sent with the
                        // authentication result, and the flag closes the connection after that
                        // response is written.
                        responseInfo = new ResponseInfo();
                        responseInfo.Status = RequestStatus.FromStatusCode(System.Net.HttpStatusCode.BadRequest);
                        upgradeRejected = true;
                    }
                    resp = new HttpResponseInfo(authenticationResult, responseInfo);
                }
                else
                {
                    resp = new HttpResponseInfo(authenticationResult);
                }

                await this.RespondAsync(resp, cancellationToken);

                if (!authenticationResult.IsSuccess() || upgradeRejected)
                {
                    this.State = ServerState.Disconnected;
                    return;
                }

                // From here the same stream carries WebSocket frames; when this returns, State is
                // Disconnected and RunAsync's loop ends.
                await this.HandleWebSocketCommunicationAsync(app, cancellationToken);
            }
        }

        private async Task HandleWebSocketCommunicationAsync(IWebSocketApplication app, CancellationToken cancellationToken)
        {
            ExceptionDispatchInfo captured = null;

            try
            {
                // The subprotocol matches the Sec-WebSocket-Protocol header sent in the handshake
                // response; pings go out every 5 minutes.
                this.Socket = WebSocket.CreateFromStream(this.Client, isServer: true, subProtocol: "valbetia-rpc", keepAliveInterval: TimeSpan.FromMinutes(5));

                var isSsl = this.Client is System.Net.Security.SslStream;

                await app.ProcessAsync(this.Socket.AsChannel(isSsl), cancellationToken);
            }
            catch (Exception ex)
            {
                // The exception is held so the close below still runs, then it is rethrown with
                // its original stack trace once cleanup is done.
                captured = ExceptionDispatchInfo.Capture(ex);
            }

            try
            {
                // A close is attempted even after an application failure; a failing close is only
                // logged, so it cannot replace the captured exception.
                await this.Socket.CloseAsync(WebSocketCloseStatus.InternalServerError, "Bye", cancellationToken);
            }
            catch (Exception ex)
            {
                this.log.Err($"Closing the websocket failed with an error: {ex.Message}");
            }

            this.Socket = null;
            this.State = ServerState.Disconnected;

            captured?.Throw();
        }

        private static ResponseInfo ProcessRequest(HttpRequestInfo req)
        {
            // Connection passes an ordinal substring check, so "keep-alive, Upgrade" is accepted.
            // Upgrade must equal "websocket" ignoring case, and the key only has to be present.
            if (!req.RequestHeaders.TryGetFirst("Connection", out var conection) || !conection.Contains("Upgrade"))
                throw HttpException.BadRequest();

            if (!req.RequestHeaders.TryGetFirst("Upgrade", out var upgrade) || !String.Equals(upgrade, "websocket", StringComparison.OrdinalIgnoreCase))
                throw HttpException.BadRequest();

            if (!req.RequestHeaders.TryGetFirst("Sec-WebSocket-Key", out var key))
                throw HttpException.BadRequest();

            var response = new ResponseInfo();

            var acceptKey = ComputeAcceptKey(key);

            response.Status = RequestStatus.FromStatusCode(System.Net.HttpStatusCode.SwitchingProtocols);
            response.ResponseHeaders.Add("Upgrade", "websocket");
            response.ResponseHeaders.Add("Connection", "Upgrade");
            response.ResponseHeaders.Add("Sec-WebSocket-Accept", acceptKey);
            response.ResponseHeaders.Add("Sec-WebSocket-Protocol", "valbetia-rpc");

            return response;
        }

        private async Task RespondAsync(HttpResponseInfo resp, CancellationToken cancellationToken)
        {
            var generator = new ValbetiaHttpGenerator(in resp, in this.requestInfo);

            // Only the status line and headers are written and flushed; no body is written here.
            await this.WriteHeadAsync(generator, cancellationToken);
        }

        private async Task WriteHeadAsync(ValbetiaHttpGenerator generator, CancellationToken cancellationToken)
        {
            foreach (var chunk in generator.MakeStatusLine())
                await this.Client.WriteAsync(chunk.Array, chunk.Offset, chunk.Count, cancellationToken);

            foreach (var chunk in generator.MakeHeaders())
                await this.Client.WriteAsync(chunk.Array, chunk.Offset, chunk.Count, cancellationToken);

            await this.Client.FlushAsync(cancellationToken);
        }

        /// <summary>
        /// Per the WebSocket handshake standard, the accept value is the Base64 SHA-1 hash of the
        /// client key joined with the fixed GUID. The client checks this value against its own key.
        /// </summary>
        private static String ComputeAcceptKey(String clientKey)
        {
            const String WSGUID = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

            String concatenated = clientKey + WSGUID;

            using var sha1 = SHA1.Create();

            var hash = sha1.ComputeHash(Encoding.ASCII.GetBytes(concatenated));
            return Convert.ToBase64String(hash);
        }
    }
}
