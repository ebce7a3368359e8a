/*
 * Tests a source that is already stored, using the Source and SourcePassword the base class
 * provides, and returns the test's result string. The caller's Windows identity, which may be
 * null, is passed to the test unchanged, and no parsers are added beyond the base class's.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Connections.Source;
using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;
using Wellano.Connections;

namespace Wellano.Rpc.Exchanges;

public sealed class TestExistingSourceServer : SourceOperationServer
{
    private readonly WindowsIdentity? maybeCallerIdentity;

    public TestExistingSourceServer(
        ILog logger,
        WindowsIdentity? maybeCallerIdentity,
        IConnectionStores connectionStores,
        AccessControl sourceAccessControl,
        INamedStore<ValidPath, Permission> sourcePermissionStore)
        : base(logger, "test-existing-connection", connectionStores, sourceAccessControl, sourcePermissionStore)
    {
        this.maybeCallerIdentity = maybeCallerIdentity;
    }


    public override async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
    {
        // Both base-class values must be set; otherwise the request fails before any test runs.
        if (Source == null || SourcePassword == null)
        {
            throw new InvalidOperationException();
        }

        var result = R3ConnectorServerWindows.Test(logger, Source, SourcePassword, maybeCallerIdentity);

        await writer.WriteStringAsync(result, cancellationToken);
    }
}
