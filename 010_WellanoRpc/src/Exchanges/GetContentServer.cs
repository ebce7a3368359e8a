/*
 * Serves the bytes of one stored item to a client that names it by path. The parser stores the
 * requested name in itemName. WriteToOutputAsync then checks the Browse privilege for that name,
 * maps it to a storage path and streams the file back as one chunked unit. The two factory methods
 * differ only in authorization: one builds an AuthenticatedNameServer over the access control and
 * permission store, the other an UnauthenticatedServer. The parser must have run before
 * WriteToOutputAsync is called.
 */
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Input to server: complete path.
/// Output from server: byte content.
/// Invariants: client has provided a path of a single name.
/// </summary>
public sealed class GetContentServer<T> : IServerExchange where T : ValidPathBase, new()
{
  private readonly string exchangeName;
  private readonly PayloadParser itemNameParser;
  /// <summary>
  /// Set by the parser callback, and null until the client's path has been read.
  /// </summary>
  private T? itemName;
  private readonly PathMapping<T> pathMapping;
  private readonly bool mustExist;

  private readonly IRpcServerAuthorization<T> authorization;

  private GetContentServer(string exchangeName, PathMapping<T> pathMapping, bool mustExist,
      IRpcServerAuthorization<T> authorization)
  {
    this.itemNameParser = new PayloadParserPath<T>(path => this.itemName = path);
    this.exchangeName = exchangeName;
    this.pathMapping = pathMapping;
    this.mustExist = mustExist;
    this.authorization = authorization;
  }

  public static GetContentServer<T> RequiresServerAndItemAccess(string exchangeName,
      PathMapping<T> pathMapping, bool mustExist,
      AccessControl contentAccessControl, INamedStore<T, Permission> contentPermissionStore) =>
      new(exchangeName, pathMapping, mustExist,
          new AuthenticatedNameServer<T>(contentAccessControl, contentPermissionStore));
  
  public static GetContentServer<T> RequiresServerAccess(string exchangeName, 
      PathMapping<T> pathMapping, bool mustExist) =>
      new(exchangeName, pathMapping, mustExist, new UnauthenticatedServer<T>());

  public string ExchangeName() => this.exchangeName;
  public Privilege RequiredPrivilege() => Privilege.Browse;

  public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, 
      CancellationToken cancellationToken) where TIo : Io.IWrite
  {
    if (this.itemName == null)
    {
      throw new InvalidOperationException("Item name was null.");
    }

    await authorization.AssertPrivilegesAsync(this.RequiredPrivilege(), itemName, cancellationToken);

    var exactPath = pathMapping.ToPath(itemName);
    // mustExist the requested path exists: throw exception if does not exist
    var chunks = mustExist ? BinaryRetriever.GetChunksFromPathAsync(exactPath, CancellationToken.None)
        : BinaryRetriever.TryGetChunksFromPathAsync(exactPath, CancellationToken.None);
    // When mustExist is false, the Try retriever is used instead. The request's token goes to
    // AsChunksAsync and to the write, while the retriever itself gets CancellationToken.None.
    await writer.WriteUnitChunkedAsync(chunks.AsChunksAsync(cancellationToken), cancellationToken);
  }

  public IEnumerable<PayloadParser> GetPayloadParsers()
  {
    yield return this.itemNameParser;
  }
}
