using System.IO.Pipes;
using Wellano.Logging;
using Wellano.Net.StdioProtocol;
using Wellano.Persistence.Core;

namespace Wellano.Net.Tests;

public class StdioTests
{
    [Fact]
    public async Task ACancelGoesOneWayAndItsAckTheOther()
    {
        using var toWorker = new AnonymousPipeServerStream(PipeDirection.Out);
        using var workerIn = new AnonymousPipeClientStream(PipeDirection.In, toWorker.ClientSafePipeHandle);
        using var toListener = new AnonymousPipeServerStream(PipeDirection.Out);
        using var listenerIn = new AnonymousPipeClientStream(PipeDirection.In, toListener.ClientSafePipeHandle);
        var log = new NullLogger();
        await using var worker = new StdioHandler(workerIn, toListener, new MessageHandler(log), log);
        await using var listener = new StdioHandler(listenerIn, toWorker, new MessageHandler(log), log);
        var run = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        var runToken = await worker.TryRegisterAsync(run, ValidPath.FromRawName("orders"), CancellationToken.None);
        _ = Task.Run(worker.ReadMessagesAsync);
        _ = Task.Run(listener.ReadMessagesAsync);

        await listener.SendMessageAsync(StdioMessage.NewAbortSingle(run), expectAck: true, default).WaitAsync(TimeSpan.FromSeconds(10));

        Assert.True(runToken.IsCancellationRequested);
        toWorker.Dispose();
        toListener.Dispose();
    }
}
