/*
 * Checks BapiRet2, a wrapper over a RETURN structure parameter. After a function call, its fields
 * yield a message type, a log level, and an exception carrying the message for errors. A success,
 * or a structure with no TYPE set, does not throw.
 */
using ERPConnect;
using Wellano.Extractors.Common;
using Wellano.Extractors.Common.TestDoubles;
using Wellano.Logging;

namespace Wellano.Extractors.Tests;

public class BapiReturnTests
{
    [Fact]
    public void ReturnStructureIsReadAfterTheCall()
    {
        var connection = new FakeR3Connection();
        var ret = new BapiRet2(2);
        var function = new RFCFunction(connection, "BAPI_USER_GET_DETAIL");
        // Adding the wrapper's parameter to the imports lets the call fill it; the handler writes
        // an error into that same structure.
        function.Imports.Add(ret.RfcParameter);
        connection.Handlers.Add(f =>
        {
            var structure = f.Imports["RETURN"].ToStructure();
            structure["TYPE"] = "E";
            structure["MESSAGE"] = "User does not exist";
        });

        // Execute runs the queued handler against the fake connection.
        function.Execute();

        Assert.Equal(BapiMType.Error, ret.Type);
        Assert.Equal(LogLevel.Error, ret.LogLevel);
        Assert.Equal("User does not exist", Assert.ThrowsAny<Exception>(ret.ThrowIfError).Message);
        // The handler list is empty afterwards, so each handler answers a single call.
        Assert.Empty(connection.Handlers);
    }

    [Fact]
    public void SuccessDoesNotThrow()
    {
        var ret = new BapiRet2(1);
        // A new structure with no TYPE set does not throw.
        ret.ThrowIfError();
        ret.RfcParameter.ToStructure()["TYPE"] = "S";
        Assert.Equal(LogLevel.Info, ret.LogLevel);
        ret.ThrowIfError();
    }
}
