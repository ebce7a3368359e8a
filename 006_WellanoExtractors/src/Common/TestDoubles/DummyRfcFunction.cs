/*
 * An RFCFunction whose Execute does nothing, so running it sends no call.
 */
using ERPConnect;

namespace Wellano.Extractors.Common.TestDoubles;

public class DummyRfcFunction : RFCFunction
{
    public DummyRfcFunction(string functionName) : base(functionName)
    {
    }

    public override void Execute()
    {
    }
}
