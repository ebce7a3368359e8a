/*
 * Payload generator variant that stores a synchronous sequence of paths of any ValidPathBase type.
 */
using System.Collections.Generic;

using Wellano.Persistence.Core;

namespace Wellano.Rpc.Payload
{
    internal sealed class PayloadGeneratorPaths : PayloadGenerator
    {
        internal readonly IEnumerable<ValidPathBase> Paths;

        internal PayloadGeneratorPaths(IEnumerable<ValidPathBase> names)
        {
            Paths = names;
        }
    }
}
