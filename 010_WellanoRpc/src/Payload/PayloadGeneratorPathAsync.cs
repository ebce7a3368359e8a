/*
 * Payload generator variant that stores an asynchronous sequence of paths of a single
 * ValidPathBase-derived type T, without iterating it.
 */
using System.Collections.Generic;

using Wellano.Persistence.Core;

namespace Wellano.Rpc.Payload
{
    internal sealed class PayloadGeneratorPathAsync<T> : PayloadGenerator where T : ValidPathBase
    {
        internal readonly IAsyncEnumerable<T> paths;

        internal PayloadGeneratorPathAsync(IAsyncEnumerable<T> paths)
        {
            this.paths = paths;
        }
    }
}
