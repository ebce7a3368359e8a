/*
 * Holds one immutable set of cache and authentication switches, a usage-data flag and the runtime
 * mode they belong to. FromRuntimeMode is the factory that maps each mode to a fixed switch
 * preset.
 */
using System;

namespace Wellano.Server.Common;

public class FeatureFlags
{
    private readonly CacheSwitches cache;
    private readonly AuthSwitches auth;
    private readonly bool collectUsageData;
    private readonly RuntimeMode mode;

    public FeatureFlags(CacheSwitches cache, AuthSwitches auth, bool collectUsageData, RuntimeMode mode)
    {
        this.cache = cache;
        this.auth = auth;
        this.collectUsageData = collectUsageData;
        this.mode = mode;
    }

    public RuntimeMode Mode()
    {
        return this.mode;
    }

    public bool UsageDataCollection()
    {
        return this.collectUsageData;
    }

    public static FeatureFlags FromRuntimeMode(RuntimeMode mode, bool enableUsageDataCollection)
    {
        switch (mode)
        {
            case RuntimeMode.Yunio:
                // Cache off and not forced; only pass-through and custom auth are on.
                return new FeatureFlags(new CacheSwitches(false, false), new AuthSwitches(true, false, true), enableUsageDataCollection, mode);

            case RuntimeMode.Xu:
                // RuntimeMode.Client equals Xu, so it takes this case: cache enabled but not
                // forced, all three auth kinds on.
                return new FeatureFlags(new CacheSwitches(true, false), new AuthSwitches(true, true, true), enableUsageDataCollection, mode);

            case RuntimeMode.Bc:
                // Only this mode forces the cache.
                return new FeatureFlags(new CacheSwitches(true, true), new AuthSwitches(true, true, true), enableUsageDataCollection, mode);

            default:
                // Reached by any integer cast to RuntimeMode that matches no member.
                throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
        }
    }
}
