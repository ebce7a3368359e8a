/*
 * Two immutable value types whose boolean switches are read through methods. CacheSwitches
 * validates its pair in the constructor, while AuthSwitches accepts any combination.
 */
using System;

namespace Wellano.Server.Common;

public readonly struct CacheSwitches
{
    private readonly bool enabled;
    private readonly bool forced;

    public CacheSwitches(bool enabled, bool forced)
    {
        // Forced implies enabled: (false, true) throws, and the other three pairs pass.
        // default(CacheSwitches) skips this check but gives (false, false), which is allowed.
        if (!enabled && forced)
        {
            throw new InvalidOperationException("You cannot disable the cache while enforcing its use simultaneously.");
        }
        this.enabled = enabled;
        this.forced = forced;
    }

    public bool Enabled()
    {
        return this.enabled;
    }

    public bool Forced()
    {
        return this.forced;
    }
}

public readonly struct AuthSwitches
{
    private readonly bool passThrough;
    private readonly bool windows;
    private readonly bool custom;

    /// <summary>
    /// Every combination is accepted, including all three off.
    /// </summary>
    public AuthSwitches(bool passThrough, bool windows, bool custom)
    {
        this.passThrough = passThrough;
        this.windows = windows;
        this.custom = custom;
    }

    public bool PassThrough()
    {
        return this.passThrough;
    }

    public bool Windows()
    {
        return this.windows;
    }

    public bool Custom()
    {
        return this.custom;
    }
}
