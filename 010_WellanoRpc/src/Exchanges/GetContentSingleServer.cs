/*
 * Streams the file at a path fixed at construction to any client that calls this exchange. The
 * request carries no payload, so no parsers are returned and the path never comes from the client.
 */
using Wellano.Io;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class GetContentSingleServer : IServerExchange
{
  public string ExchangeName() => this.exchangeName;

  private readonly string exchangeName;
  private readonly string path;

  public GetContentSingleServer(string exchangeName, string path)
  {
    this.exchangeName = exchangeName;
    this.path = path;
  }

  public Privilege RequiredPrivilege() => Privilege.Browse;

  public IEnumerable<PayloadParser> GetPayloadParsers()
  {
    yield break;
  }

  public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, 
    CancellationToken cancellationToken) where TIo : IWrite
  {
    // Uses the Try retriever, as GetContentServer does when mustExist is false.
    await writer.WriteUnitChunkedAsync(BinaryRetriever
        .TryGetChunksFromPathAsync(this.path, CancellationToken.None).AsChunksAsync(cancellationToken),
        cancellationToken);
  }
}
