/*
 * Exposes the result cache to the runtime environment.
 */
using Wellano.Runtime.ResultCache;

namespace Wellano.Runtime.Core;

public interface ICacheProvider
{
    IResultCache ResultCache();
}
