using System;
using System.Threading;
using Wellano.SyntacticSugar;

namespace Wellano.Net.StdioProtocol;

/// <summary>
/// Abstraction over an index table.
/// Notifications are thread bound and intentionally NOT thread safe!
/// Tries to release locks as soon as possible!
/// Handlers are held in slots.
/// </summary>
public class MessageSubscriptions
{
    private readonly SyncRegistrations registrations;
    private readonly Action<ReadOnlyMemory<byte>>[] handlers;
    
    public MessageSubscriptions(int size = 4)
    {
        this.registrations = new SyncRegistrations(size);
        this.handlers = new Action<ReadOnlyMemory<byte>>[size];
    }

    /// <summary>
    /// Registers for a notification.
    /// Is NOT interlocked and should only be called on the correct thread.
    /// </summary>
    public AckSubscription Subscribe(uint id, Action<ReadOnlyMemory<byte>> onReceive)
    {
        // The slot stays locked until Release at the end, so NotifySubscribers cannot run a
        // handler before it has been stored.
        var pos =  this.registrations.Register(id);
        if(pos == -1)
            throw new InvalidOperationException("Cannot register another request ID.");
        
        this.handlers[pos] = onReceive;
        var ret = new AckSubscription(pos, id, this);
        this.registrations.Release(pos, id);
        return ret;
    }
    
    /// <summary>
    /// Sends a notification to all subscribers.
    /// Thread bound.
    /// </summary>
    internal void NotifySubscribers(StdioMessage msg)
    {
        // Pos leaves the slot locked. Release sits in the finally so a throwing handler does not
        // leave the slot locked for later notifications or Unsubscribe.
        var handlerPos = this.registrations.Pos(msg.Id);
        if(handlerPos == -1)
            return;
        
        try
        {
            ExceptionHandling.InvokeIgnoreExceptions(() => this.handlers[handlerPos](msg.Payload));
        }
        finally
        {
            this.registrations.Release(handlerPos, msg.Id);
        }
    }
    
    /// <summary>
    /// Not thread safe! Only call on the same thread as the receiver.
    /// Since it is IDisposable, it will run on the correct thread generally.
    /// </summary>
    public void Unsubscribe(int slot, uint id)
    {
        // Acquire fails if the slot is empty or now holds a different ID. A stale subscription
        // then leaves a reused slot alone.
        if(this.registrations.Acquire(slot, id))
        {
            // The handler is dropped before the slot is freed, so a freed slot never still points
            // at the old handler.
            this.handlers[slot] = null!;
            this.registrations.Clear(slot);
        }
    }
}

/// <summary>
/// Remembers slot and ID so Dispose only frees the slot while it still belongs to this ID.
/// </summary>
public readonly struct AckSubscription: IDisposable
{
    private readonly uint id;
    private readonly int slot;
    private readonly MessageSubscriptions subscriptions;
    
    internal AckSubscription(int slot, uint id, MessageSubscriptions subscriptions)
    {
        this.id = id;
        this.slot = slot;
        this.subscriptions = subscriptions;
    }
    
    public void Dispose()
    {
        this.subscriptions.Unsubscribe(this.slot, this.id);
    }
}
