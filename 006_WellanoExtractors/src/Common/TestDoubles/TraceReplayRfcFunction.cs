/*
 * Creates an RFCFunction bound to a given connection and fills in its metadata with
 * RetrieveMetadata. CreateFromDataDictionary is the only way to build one.
 */
using Wellano.Common;
using ERPConnect;
using System;

namespace Wellano.Extractors.Common.TestDoubles;

public class TraceReplayRfcFunction : RFCFunction
{
    private TraceReplayRfcFunction(IR3Connection connection, string functionName)
        : base(connection, functionName)
    {
    }

    internal static RFCFunction CreateFromDataDictionary(IR3Connection connection, string name)
    {
        if (connection == null)
        {
            throw new ArgumentNullException(nameof(connection));
        }

        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentException("cannot be null or empty", nameof(name));
        }

        // The name is passed through StringHelper.TrimEndSpace and upper-cased with the invariant
        // culture before the function is created.
        name = StringHelper.TrimEndSpace(name).ToUpperInvariant();
        TraceReplayRfcFunction func = new(connection, name);
        func.RetrieveMetadata();
        return func;
    }
}
