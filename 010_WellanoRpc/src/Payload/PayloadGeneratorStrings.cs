/*
 * Payload generator variant that stores a synchronous sequence of strings as given.
 */
using System.Collections.Generic;

namespace Wellano.Rpc.Payload
{
    internal sealed class PayloadGeneratorStrings : PayloadGenerator
    {
        internal readonly IEnumerable<string> Strings;

        internal PayloadGeneratorStrings(IEnumerable<string> strings)
        {
            Strings = strings;
        }
    }
}
