/*
 * Server exchange "get-table-function-modules": it uses only the base class's parsers, opens a
 * connection and writes each function name that QuickReadTable reports as its own string. If the
 * lookup is refused with NotAuthorizedException, the fixed fallback list is sent instead. The
 * connection is disposed in finally.
 */
using System.Threading;
using System.Threading.Tasks;
using ERPConnect;
using Wellano.Connections;
using Wellano.Extractors.Table;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Rpc.Exchanges;

public sealed class GetTableFunctionModulesServer : SourceOperationServer
{
    public GetTableFunctionModulesServer(ILog logger, IConnectionStores connectionStores,
        AccessControl sourceAccessControl, INamedStore<ValidPath, Permission> sourcePermissionStore) : base(logger,
        "get-table-function-modules", connectionStores, sourceAccessControl, sourcePermissionStore)
    {
    }

    public override async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
    {
        IR3Connection r3Connection = NewR3Connection();
        try
        {
            System.Collections.Generic.IEnumerable<string> functions;
            try
            {
                functions = QuickReadTable.GetExistingFunctionsForTable(r3Connection, false);
            }
            catch (NotAuthorizedException)
            {
                // Only an authorization failure falls back; any other exception propagates and the
                // connection is still disposed.
                functions = QuickReadTable.ExistingFunctionsForTableFallback;
            }

            // One string per function, so the client's parser has to accept repeated strings.
            foreach (var f in functions)
                await writer.WriteStringAsync(f, cancellationToken);
        }
        finally
        {
            r3Connection.Dispose();
        }
    }
}
