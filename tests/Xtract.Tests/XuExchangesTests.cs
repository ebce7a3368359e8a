/*
 * Exercises the extraction exchanges end to end. Each test calls ConnectAsync, which writes the
 * server permission file into a temp folder, builds XuExchanges behind a ValbetiaRpcServer and
 * joins server and client over a fresh named pipe. Tests then send named content requests and
 * inspect the replies or the files under XuPathMappings. Dispose cancels the shared token, closes
 * every pipe and deletes the temp folder.
 */
using System.IO.Pipes;
using Wellano.Common.VersionHistory;
using Wellano.Distillery.Common;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Rpc;
using Wellano.Rpc.Error;
using Wellano.Rpc.Exchanges;

namespace Xtract.Tests;

/// <summary>
/// The RPC server with the exchanges XuExchanges registers, over the extraction folders of
/// XuPathMappings, talking to the RPC client through a local pipe.
/// </summary>
public sealed class XuExchangesTests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("xu-rpc-").FullName;
    /// <summary>
    /// Extraction files land in the real config folder, and xUnit builds a new instance for each
    /// test, so every test ends by deleting this folder.
    /// </summary>
    private readonly string extractions = Path.Combine(XuPathMappings.ConfigDirectory, "extractions");
    private readonly CancellationTokenSource cts = new();
    /// <summary>
    /// Holds both ends of each pipe ConnectAsync opens, so Dispose can close them.
    /// </summary>
    private readonly List<Stream> pipes = [];
    private readonly ValidPath name = ValidPath.FromRawName("orders");

    [Fact]
    public async Task ExtractionDefinitionIsSetGotAndListed()
    {
        using var client = await ConnectAsync(new Permission());
        await client.ExchangeAsync(new SetContentClient("create-extraction", name, "{\"description\":\"d\"}"), default);
        // The extraction is created first and its storage set afterwards, and the get below must
        // return exactly the storage text.
        await client.ExchangeAsync(new SetContentClient("set-extraction-storage", name, "<table name=\"MARA\"/>"), default);

        string? definition = null;
        await client.ExchangeAsync(new GetContentClient<ValidPath>("get-extraction-storage", name, s => definition = s), default);
        Assert.Equal("<table name=\"MARA\"/>", definition);

        var listed = new List<(string, string)>();
        await client.ExchangeAsync(new GetAllContentClient<ValidPath>("get-extraction-list", (n, c) => listed.Add((n.ItemName, c))), default);
        // Each listed entry pairs the extraction's name with the content given to
        // create-extraction, not with its storage.
        Assert.Equal([("orders", "{\"description\":\"d\"}")], listed);
    }

    [Fact]
    public async Task CallWithoutPrivilegeIsRefused()
    {
        // With IsRestricted set on the server permission, the set call is refused, and the client
        // surfaces this as RpcRequestException.
        using var client = await ConnectAsync(new Permission { IsRestricted = true });
        await Assert.ThrowsAsync<RpcRequestException>(() =>
            client.ExchangeAsync(new SetContentClient("set-extraction-storage", name, "<table/>"), default));
        Assert.False(File.Exists(XuPathMappings.Current.Extractions.Storage.ToPath(name)));
    }

    private async Task<ValbetiaRpcClient<StreamChannel>> ConnectAsync(Permission serverPermission)
    {
        var log = new NullLogger();
        var serverPermissions = new SingleJsonStore<Permission>(log, Path.Combine(dir, "server.acl"));
        await serverPermissions.PutAsync(FileMode.Create, serverPermission, default);
        var exchanges = new XuExchanges(log, null!, null!, XuPathMappings.Current, new VersionNumber("1.0.0.0"),
            new NamedJsonStore<ValidPath, Wellano.Persistence.UserCredentials>(log, XuPathMappings.Current.Users.Credentials));
        var server = new ValbetiaRpcServer(log, exchanges, AccessControl.Anonymous(serverPermissions));

        // A random pipe name keeps tests that run at the same time from joining each other's
        // pipes.
        var pipe = "xu-" + Guid.NewGuid().ToString("N");
        var serverEnd = new NamedPipeServerStream(pipe, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        var clientEnd = new NamedPipeClientStream(".", pipe, PipeDirection.InOut, PipeOptions.Asynchronous);
        pipes.AddRange([serverEnd, clientEnd]);
        // Waiting on both ends together lets the server end accept the connection while the client
        // end connects.
        await Task.WhenAll(serverEnd.WaitForConnectionAsync(), clientEnd.ConnectAsync());
        // The server loop runs unawaited until Dispose cancels cts.
        _ = server.ProcessExchangesAsync(new StreamChannel(serverEnd), cts.Token);
        return ValbetiaRpcClient<StreamChannel>.StartReceivingNotifications(log, new StreamChannel(clientEnd),
            (_, _) => Task.CompletedTask, 5000, cts.Token);
    }

    public void Dispose()
    {
        cts.Cancel();
        pipes.ForEach(p => p.Dispose());
        Directory.Delete(dir, true);
        if (Directory.Exists(extractions))
        {
            Directory.Delete(extractions, true);
        }
    }
}
