/*
 * Parser that collects a unit's bytes as UTF-8 text through PayloadParserString. Once the unit's
 * last chunk arrives, it deserializes that text as JSON into a path of type T and passes the path
 * to processPath.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Wellano.Persistence.Core;
using Wellano.Json;

namespace Wellano.Rpc.Payload
{
    public class PayloadParserPath<T> : PayloadParser where T : ValidPathBase, new()
    {
        private readonly PayloadParserString stringParser;

        public PayloadParserPath(Action<T> processPath)
        {
            stringParser = new PayloadParserString(s =>
            {
                var path = JsonReader.FromJson<T>(s);
                processPath(path);
            });
        }

        public void Parse(System.ReadOnlyMemory<byte> chunk, bool isComplete)
        {
            stringParser.Parse(chunk, isComplete);
        }

        public override Task Parse(System.ReadOnlyMemory<byte> chunk, bool isComplete, CancellationToken cancellationToken)
        {
            Parse(chunk, isComplete);
            // All the work is synchronous, so null means there is no pending task to await.
            return null;
        }
    }
}
