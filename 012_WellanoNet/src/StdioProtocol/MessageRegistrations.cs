/*
 * Tracks pending acknowledgements by message ID. Register claims a slot in a SyncRegistrations
 * table, stores a TaskCompletionSource there and returns its task. TrySignal completes that task
 * when the matching ID arrives, and cancelling the caller's token cancels it instead. Either path
 * takes the completion out with Interlocked.Exchange and clears the slot, which frees it for
 * reuse.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.SyntacticSugar;

namespace Wellano.Net.StdioProtocol;

/// <summary>
/// Registration system based on a Bitmapped Fuzzy Buddy system.
/// </summary>
public class MessageRegistrations
{
    private readonly SyncRegistrations registrations;
    private readonly TaskCompletionSource[] completions;

    public MessageRegistrations(int size = 64)
    {
        this.registrations = new SyncRegistrations(size);
        this.completions = new TaskCompletionSource[size];
    }

    public Task Register(uint id, CancellationToken cancellationToken)
    {
        // Pos masks off the lock bit before comparing, so ID 0 would match every empty slot, whose
        // value is 0.
        if(id == 0)
            throw new ArgumentException("The ID must not be 0", nameof(id));
        
        var pos = this.registrations.Register(id);
        if(pos == -1)
            throw new InvalidOperationException("Cannot register another request id.");
        var tcs = new TaskCompletionSource();

        // The slot stays locked until Release, so Pos cannot find this ID before its completion is
        // stored.
        this.completions[pos] = tcs;
        var t = tcs.Task;
        this.registrations.Release(pos, id);
        if(cancellationToken != CancellationToken.None)
        {
            var ctr = cancellationToken.Register(() => this.TryCancel(id));
            // The continuation removes the token callback once the task ends, however it ends.
            t.ContinueWith(_ => ctr.Dispose(), TaskScheduler.Default);
        }
        return t;
    }

    private void TryCancel(uint id)
    {
        var pos = this.registrations.Pos(id);
        if(pos == -1)
            return;

        var tcs = Interlocked.Exchange(ref this.completions[pos], null!);
        this.registrations.Clear(pos);
        tcs?.TrySetCanceled(CancellationToken.None);
    }

    public void TrySignal(uint id, LogWithSource log)
    {
        var pos = this.registrations.Pos(id);
        if(pos == -1)
            return;
        
        var tcs = Interlocked.Exchange(ref this.completions[pos], null!);
        this.registrations.Clear(pos);
        if(!tcs.TrySetResult())
            log.Warn($"Could not signal ack for message {id}.");
    }
}
