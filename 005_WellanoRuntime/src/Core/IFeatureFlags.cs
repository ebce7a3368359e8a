/*
 * Exposes the current feature flags to the runtime environment.
 */
using Wellano.Server.Common;

namespace Wellano.Runtime.Core;

public interface IFeatureFlags
{
    FeatureFlags Features();
}
