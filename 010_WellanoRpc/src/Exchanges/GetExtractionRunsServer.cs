using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Input to server: ExtractionName.
/// Output from server: Run log file names and contents.
/// Invariants:
/// 
/// Version TIo can be Io.Chunking.Writer - single memory efficient copying from source to dest with end to end flushing.
/// </summary>
public sealed class GetExtractionRunsServer : IServerExchange
{
  private readonly PayloadParser itemNameParser;
  private ValidPath? itemName;

  private readonly ILog logger;
  private readonly IDirectoryPathMapping extractionLogDirsPathMapping;
  private readonly AccessControl accessControl;
  private readonly INamedStore<ValidPath, Permission> extractionPermissionStore;

  public GetExtractionRunsServer(ILog logger, IDirectoryPathMapping extractionLogDirsPathMapping,
      AccessControl accessControl, INamedStore<ValidPath, Permission> extractionPermissionStore)
  {
    this.logger = logger;
    this.extractionLogDirsPathMapping = extractionLogDirsPathMapping;
    this.accessControl = accessControl;
    this.extractionPermissionStore = extractionPermissionStore;
    itemNameParser = new PayloadParserPath<ValidPath>(path => this.itemName = path);
  }

  public string ExchangeName() => "get-log-list-extraction";
  public Privilege RequiredPrivilege() => Privilege.Browse;

  public IEnumerable<PayloadParser> GetPayloadParsers()
  {
    yield return itemNameParser;
  }

  public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, 
      CancellationToken cancellationToken) where TIo : IWrite
  {
    ValidPath name = itemName ?? throw new InvalidOperationException();
    await accessControl.AssertServerAndItemPrivilegeAsync(RequiredPrivilege(), name, extractionPermissionStore,
        cancellationToken);
    // Get LogDir from extractionLogDirsPathMapping and filter out only TimestampFileNamed files.
    var rootDir = extractionLogDirsPathMapping.ToPath(name);
    var tspm = new TimestampFilePathMapping(rootDir, ".json");
    foreach (ValidLogPath logFile in tspm.GetAllNames(logger))
    {
      await writer.WritePathAsync(logFile, cancellationToken);
      // copy contents of validTimestamped path as binary payload
      await writer.WriteUnitChunkedAsync(
          BinaryRetriever.GetChunksFromPathAsync(tspm.ToPath(logFile), CancellationToken.None)
          .AsChunksAsync(cancellationToken), cancellationToken);
    }
  }
}
