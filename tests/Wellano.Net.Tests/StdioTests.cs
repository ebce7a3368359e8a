/*
 * Tests a message protocol between a worker and a listener joined by two one-way anonymous pipes.
 * Each StdioHandler reads from one pipe and writes to the other. Runs are registered by start time
 * and name to get a cancellation token, and an abort sent with expectAck waits for a reply. Other
 * tests show that an abort-all is acknowledged with no runs, that waits cancelled before an ack
 * free their slots, and that a SyncRegistrations slot released twice keeps its registration.
 */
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
        // Each direction needs a server end for writing and a client end for reading; the worker
        // reads what the listener writes, and the other way round.
        using var toWorker = new AnonymousPipeServerStream(PipeDirection.Out);
        using var workerIn = new AnonymousPipeClientStream(PipeDirection.In, toWorker.ClientSafePipeHandle);
        using var toListener = new AnonymousPipeServerStream(PipeDirection.Out);
        using var listenerIn = new AnonymousPipeClientStream(PipeDirection.In, toListener.ClientSafePipeHandle);
        var log = new NullLogger();
        await using var worker = new StdioHandler(workerIn, toListener, new MessageHandler(log), log);
        await using var listener = new StdioHandler(listenerIn, toWorker, new MessageHandler(log), log);
        var run = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        // Registering before the abort is sent yields the token that the abort will cancel.
        var runToken = await worker.TryRegisterAsync(run, ValidPath.FromRawName("orders"), CancellationToken.None);
        // Both read loops must run, so that the abort reaches the worker and the ack comes back.
        _ = Task.Run(worker.ReadMessagesAsync);
        _ = Task.Run(listener.ReadMessagesAsync);

        // WaitAsync limits the wait to ten seconds, so a missing ack fails the test instead of
        // hanging it.
        await listener.SendMessageAsync(StdioMessage.NewAbortSingle(run), expectAck: true, default).WaitAsync(TimeSpan.FromSeconds(10));

        // The assertion follows the ack directly, so the token is already cancelled by the time
        // the ack arrives.
        Assert.True(runToken.IsCancellationRequested);
        toWorker.Dispose();
        toListener.Dispose();
    }

    [Fact]
    public async Task ACancelAllIsAckedAlsoWithNoRunRegistered()
    {
        await using var pair = new Pair();
        using var cts = new CancellationTokenSource();

        // No run is registered under this name, yet the abort-all is still acknowledged.
        await pair.Listener.SendMessageAsync(StdioMessage.NewAbortAll(ValidPath.FromRawName("orders")), expectAck: true, cts.Token)
            .WaitAsync(TimeSpan.FromSeconds(10));

        // Cancelling after the ack has come in leaves the completed wait as it is.
        cts.Cancel();
    }

    [Fact]
    public async Task CancelledWaitsForAnAckFreeTheirSlots()
    {
        await using var pair = new Pair();
        using var cancelled = new CancellationTokenSource();
        // The token is cancelled before any send, so each wait ends at once with
        // OperationCanceledException.
        cancelled.Cancel();
        var run = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);

        // No run is registered, so no cancel is acked; more sends than the handler's 64 slots.
        for (var i = 0; i < 100; i++)
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() =>
                pair.Listener.SendMessageAsync(StdioMessage.NewAbortSingle(run), expectAck: true, cancelled.Token));
    }

    [Fact]
    public async Task ASlotReleasedTwiceStaysRegisteredUnderItsId()
    {
        // Two slots; Register returns the position that holds id 7.
        var slots = new SyncRegistrations(2);
        var pos = slots.Register(7);
        slots.Release(pos, 7);

        // A second Release of the same position and id must return rather than block, which the
        // five-second limit checks.
        await Task.Run(() => slots.Release(pos, 7)).WaitAsync(TimeSpan.FromSeconds(5));

        // After both releases, id 7 still resolves to its original position.
        Assert.Equal(pos, slots.Pos(7));
    }

    /// <summary>A worker and a listener joined by two anonymous pipes, both reading.</summary>
    private sealed class Pair : IAsyncDisposable
    {
        private readonly AnonymousPipeServerStream toWorker = new(PipeDirection.Out);
        private readonly AnonymousPipeServerStream toListener = new(PipeDirection.Out);
        public readonly StdioHandler Worker;
        public readonly StdioHandler Listener;

        public Pair()
        {
            var log = new NullLogger();
            Worker = new StdioHandler(new AnonymousPipeClientStream(PipeDirection.In, toWorker.ClientSafePipeHandle), toListener, new MessageHandler(log), log);
            Listener = new StdioHandler(new AnonymousPipeClientStream(PipeDirection.In, toListener.ClientSafePipeHandle), toWorker, new MessageHandler(log), log);
            // Both read loops start in the constructor, so a Pair is ready for sends as soon as it
            // exists.
            _ = Task.Run(Worker.ReadMessagesAsync);
            _ = Task.Run(Listener.ReadMessagesAsync);
        }

        public async ValueTask DisposeAsync()
        {
            toWorker.Dispose();
            toListener.Dispose();
            await Worker.DisposeAsync();
            await Listener.DisposeAsync();
        }
    }
}
