// The SAP extraction server host's part: its server folder is this program's output folder
// (XuPathMappings); XuExchanges on a ValbetiaRpcServer is served on 127.0.0.1:<port> through
// AsyncTcpServer and ValbetiaAuthServerTcp. Then a client creates a SAP connection with a password
// and a table extraction that uses it (once; later runs find them), lists the extractions and
// reads each definition and its connection back. Usage: ExtractionServer <port>
using System.Net;
using System.Net.Sockets;
using Wellano.Common.VersionHistory;
using Wellano.Connections;
using Wellano.Distillery.Common;
using Wellano.Extractors.Common;
using Wellano.Extractors.Table;
using Wellano.Io;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Net;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;
using Wellano.Rpc;
using Wellano.Rpc.Auth;
using Wellano.Rpc.Exchanges;
using Wellano.Web.Authentication;
using Xtract.Common;

var port = int.Parse(args[0]);
var paths = XuPathMappings.Current;
var log = new LoggerTextFile(Path.Combine(XuPathMappings.BaseDirectory, "logs", "servers", "rpc", "listener"));
log.Start(DateTime.Now);
var credentials = new UserCredentialStore(log, paths.Users.Credentials);
var keys = new RsaCryptoStore(Path.Combine(XuPathMappings.ConfigDirectory, "rsa-key.pem"));
var app = new RpcApp(log, new XuExchanges(log, keys, new SapConnections(), paths, new VersionNumber("1.0.0.0"), credentials));
var settings = new ConfigGeneralSettings();
var permissions = new SingleJsonStore<Permission>(log, paths.Rpc.Permission);
var users = new UserStore(log, paths.Users.General);
using var cts = new CancellationTokenSource();
var listening = new TaskCompletionSource();
var server = AsyncTcpServer.Run(log, new IPEndPoint(IPAddress.Loopback, port), listening.SetResult, (socket, ct) =>
    ValbetiaAuthServerTcp<RpcApp>.RunAuthenticatedAsync(log, new NetworkStream(socket), settings, permissions,
        credentials, users, app, ct), cts.Token);
if (await Task.WhenAny(listening.Task, server) == server) await server;
Console.WriteLine($"server folder {XuPathMappings.BaseDirectory}, RPC on 127.0.0.1:{port}");

using (var tcp = new TcpClient())
{
    await tcp.ConnectAsync(IPAddress.Loopback, port);
    var stream = await tcp.GetStream().ConnectUnencryptedAsync(cts.Token);
    using var client = ValbetiaRpcClient<StreamChannel>.StartReceivingNotifications(log, new StreamChannel(stream),
        (_, _) => Task.CompletedTask, cts.Token);
    var (erp, orders, connections) = (ValidPath.FromRawName("erp"), ValidPath.FromRawName("orders"), new List<string>());
    await client.ExchangeAsync(new GetAllNamesClient<ValidPath>(ConnectionExchanges.Names.GetNames, n => connections.Add(n.ItemName)), default);
    if (!connections.Contains(erp.ItemName))
    {
        var sap = new R3ConnectionDefinition { Host = "sap.example", Client = "800", UserName = "EXTRACTOR" };
        await client.ExchangeAsync(new SetContentClient(ConnectionExchanges.Names.CreateGeneral, erp,
            JsonWriter.ToJson(new ConnectionGeneral { ConnectionType = sap.ConnectionType })), default);
        await client.ExchangeAsync(new SetContentClient(ConnectionExchanges.Names.CreateConnectionDefinition, erp, JsonWriter.ToJson(sap)), default);
        await client.ExchangeAsync(new SetSecretsClient(ConnectionExchanges.Names.SetSecrets, erp, new UnprotectedSecrets { Password = "Sap-Pass-4711" }), default);
        await client.ExchangeAsync(new SetContentClient(ExtractionExchangesBase.Names.Create, orders,
            JsonWriter.ToJson(new Extraction { Type = ExtractionType.Table, Source = erp })), default);
        await client.ExchangeAsync(new SetContentClient(ExtractionExchangesBase.Names.SetSource, orders,
            JsonWriter.ToJson(new TableExtractionDefinition(new Table("VBAK")))), default);
        Console.WriteLine("created connection 'erp' (with password) and table extraction 'orders'");
    }

    var extractions = new List<(ValidPath Name, Extraction General)>();
    await client.ExchangeAsync(new GetAllContentClient<ValidPath>(ExtractionExchangesBase.Names.GetList,
        (n, json) => extractions.Add((n, JsonReader.FromJson<Extraction>(json)))), default);
    foreach (var (name, general) in extractions)
    {
        var (definition, connection) = (new TableExtractionDefinition(), new R3ConnectionDefinition());
        await client.ExchangeAsync(new GetContentClient<ValidPath>(ExtractionExchangesBase.Names.GetSource, name,
            s => definition = JsonReader.FromJson<TableExtractionDefinition>(s)), default);
        await client.ExchangeAsync(new GetContentClient<ValidPath>(ConnectionExchanges.Names.GetConnectionDefinition, general.Source,
            s => connection = JsonReader.FromJson<R3ConnectionDefinition>(s)), default);
        var secrets = new GetSecretsClient(ConnectionExchanges.Names.GetSecrets, general.Source.ItemName);
        await client.ExchangeAsync(secrets, default);
        Console.WriteLine($"extraction '{name.ItemName}': {general.Type}, table {definition.TechnicalName}, connection '{general.Source.ItemName}'");
        Console.WriteLine($"  connection '{general.Source.ItemName}': host {connection.Host}, client {connection.Client}, " +
            $"user {connection.UserName}, password {secrets.Result?.Password}");
    }
}
cts.Cancel();
try { await server; } catch (OperationCanceledException) { }

/// <summary>The host's app behind the authentication: an RPC server per connection.</summary>
sealed class RpcApp(ILog log, IExchangeFactory exchanges) : IAuthorizedApp
{
    public async Task RunAuthorizedAsync(StreamChannel channel, AccessControl accessControl, CancellationToken cancellationToken)
    {
        using var server = new ValbetiaRpcServer(log, exchanges, accessControl);
        await server.ProcessExchangesAsync(channel, cancellationToken);
    }
}

/// <summary>The connection types this host serves: SAP (RFC) sources.</summary>
sealed class SapConnections : IConnectionsMetadata, IConnectionInfo
{
    public IConnectionInfo GetInfo(ConnectionType connectionType) => connectionType == ConnectionType.SapRfc
        ? this : throw new NotSupportedException($"Connection type {connectionType} is not available.");

    public IConnectionDefinition NewDefinition() => new R3ConnectionDefinition();

    public ConnectionDirection Direction => ConnectionDirection.Source;
}
