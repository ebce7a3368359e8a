using System.Threading;

namespace Wellano.Net.StdioProtocol;

/// <summary>
/// Resource management with performance in mind, but with participating threads in mind.
/// If threads spuriously stall excessively, this would perform faster using messagequeues and messages.
/// However, the overhead here is little more than using an array.
/// </summary>
public class SyncRegistrations
{
    /// <summary>
    /// Slot states: 0 is free, an ID with bit 31 set is locked, and a plain ID is registered and
    /// idle. IDs must therefore be non-zero and below 2^31.
    /// </summary>
    private readonly uint[] inner;

    public SyncRegistrations(int size = 16)
    {
        this.inner = new uint[size];
    }
    
    /// <summary>
    /// Tries to get a registration spot. If none is found, returns -1, else if the index of the position.
    /// This is Compare-And-Exchange with the highest bit set to 1.
    /// That means that id must be a valid ID (not 0 For EXAMPLE)
    /// </summary>
    public int Register(uint id)
    {
        // A free slot is claimed already locked, so no other thread can acquire it until the owner
        // calls Release.
        id = id.AsLocked();
        for(var i = 0; i < this.inner.Length; i++)
        {
            if(Interlocked.CompareExchange(ref this.inner[i], id, 0) == 0)
            {
                return i;
            }
        }

        return -1;
    }
    
    /// <summary>
    /// Spin lock while attempting to acquire field.
    /// This will leave the Release-bit at zero.
    /// If another Id was found at field, return false.
    /// </summary>
    public bool Acquire(int idx, uint id)
    {
        var locked = id.AsLocked();
        const int iterations = 100;
        uint acquired;
        var its = iterations;
        do
        {
            // Succeeds only by swapping the plain ID for the locked one. A locked slot makes it
            // spin until the holder releases, up to a fixed number of attempts.
            acquired = Interlocked.CompareExchange(ref this.inner[idx], locked, id);
            // 0 means the slot was freed meanwhile, so spinning cannot succeed.
            if(its-- == 0 || acquired == 0) // field may also be deleted!
                return false;
        }
        while(acquired != id);

        return true;
    }
    
    /// <summary>
    /// Finds the position of a message ID.
    /// Sets release bit and returns it's index if found.
    /// As such, once the caller is done, it must call Release when done.
    /// </summary>
    public int Pos(uint id)
    {
        for(var k = 0; k < this.inner.Length; k++)
        {
            // The lock bit is masked off so a locked slot is still found; Acquire then waits for
            // it.
            if((this.inner[k] & 0x7FFF_FFFFu) == id)
            {
                if(this.Acquire(k, id))
                    return k;
                // The first matching slot decides, which assumes an ID is held by at most one
                // slot.
                return -1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Frees a given register.
    /// This is ONLY ALLOWED while the Release Bit is set to 1 and we know it is ours.
    /// In other words, call only while the request handler is still executing and you have the right to clear.
    /// </summary>
    public void Clear(int idx)
    {
        var got = this.inner[idx];
        // Only a locked slot is cleared; an unlocked one is not held by the caller.
        if((got & 0x8000_0000u) == 0)
            return;
        Interlocked.CompareExchange(ref this.inner[idx], 0, got);
    }
    
    /// <summary>
    /// Releases a given position, by id and position: Attempts to mark field as useable again.
    /// Only works by ignoring the Release bit and if it is the same old ID.
    /// Under the assumption, only one thread aquires idx at any moment: If there is ANY other value than the old field, we don't own it anymore.
    /// </summary>
    public void Release(int idx, uint id)
    {
        var locked = id.AsLocked();

        // Turns the locked ID back into the plain ID. Any other value, the plain ID of an earlier
        // release included, means the slot is no longer ours, and it is left alone.
        Interlocked.CompareExchange(ref this.inner[idx], id, locked);
    }
}

static class U32Ext
{
    public static uint AsLocked(this uint self)
    {
        // Bit 31 is the lock bit.
        return 0x8000_0000u | self;
    }
}
