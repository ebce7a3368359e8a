/*
 * Payload generator variant that stores an asynchronous sequence of paths typed only as
 * ValidPathBase.
 */
using System.Collections.Generic;

using Wellano.Persistence.Core;

namespace Wellano.Rpc.Payload
{
    internal sealed class PayloadGeneratorPathsAsync : PayloadGenerator
    {
        internal readonly IAsyncEnumerable<ValidPathBase> Paths;

        internal PayloadGeneratorPathsAsync(IAsyncEnumerable<ValidPathBase> names)
        {
            Paths = names;
        }
    }
}
