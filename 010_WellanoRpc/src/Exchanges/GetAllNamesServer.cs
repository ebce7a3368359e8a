/*
 * Streams every name from a path mapping to an RPC writer, one path unit per name. When built with
 * access control, the names first pass through the access control's Browse filter against the item
 * permission store. Otherwise every name is written. The single payload parser stores a parsed
 * path in a field.
 */
using System.Buffers;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class GetAllNamesServer<T> : IServerExchange where T : ValidPathBase, new()
{
  private readonly string exchangeName;
  private readonly PayloadParser baseDirParser;
  /// <summary>
  /// Holds Root until the payload parser's callback assigns a parsed path.
  /// </summary>
  private ValidPath baseDir = ValidPath.Root;

  private readonly AccessControl accessControl;
  private readonly LogWithSource log;
  private readonly PathMapping<T> pathMapping;
  private readonly INamedStore<T, Permission> permissionStore;

  /// <summary>
  /// Private, so instances come only from the two factories. RequiresServerAccess passes null for
  /// both access control and store, which is the case WriteToOutputAsync checks for.
  /// </summary>
  private GetAllNamesServer(string exchangeName, AccessControl ac, 
      INamedStore<T, Permission> permissionStore, PathMapping<T> pathMapping, 
      ILog logger)
  {
    this.exchangeName = exchangeName;
    this.pathMapping = pathMapping;
    this.baseDirParser = new PayloadParserPath<ValidPath>(n => this.baseDir = n);
    this.accessControl = ac;
    this.permissionStore = permissionStore;

    this.log = logger.WithSource(nameof(GetAllNamesServer<T>));
  }

  public string ExchangeName() => exchangeName;
  /// <summary>
  /// Browse is also the privilege passed to the per-item name filter.
  /// </summary>
  public Privilege RequiredPrivilege() => Privilege.Browse;

  public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, 
      CancellationToken cancellationToken) where TIo : Io.IWrite
  {
    // The item-access factory filters the names by the caller's item permissions.
    var names = this.accessControl is null ? this.pathMapping.GetAllNames(log)
        : this.accessControl.NameIfAllowedAsync(RequiredPrivilege(), this.pathMapping.GetAllNames(log.WithoutSource),
            this.permissionStore, cancellationToken);
    // Names are written in the order the sequence yields them, with the same cancellation token
    // passed to each write.
    await foreach (var relative in names)
    {
      await writer.WritePathAsync(relative, cancellationToken);
    }
  }

  /// <summary>
  /// PathMapping should specify store for the T of this exchange.
  /// </summary>
  public static GetAllNamesServer<T> RequiresServerAndItemAccess(ILog logger, 
      string exchangeName, PathMapping<T> pathMapping,
      AccessControl accessControl, INamedStore<T, Permission> itemPermissionStore) =>
      new(exchangeName, accessControl, itemPermissionStore, pathMapping, logger);

  /// <summary>
  /// PathMapping should specify store for the T of this exchange.
  /// </summary>
  public static GetAllNamesServer<T> RequiresServerAccess(ILog logger, 
      string exchangeName, PathMapping<T> pathMapping) =>
      new(exchangeName, null!, null!, pathMapping, logger);

  public IEnumerable<PayloadParser> GetPayloadParsers()
  {
    // Only one payload parser is yielded: the base-dir path parser.
    yield return this.baseDirParser;
  }
}
