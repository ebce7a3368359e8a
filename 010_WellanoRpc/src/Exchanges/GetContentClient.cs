/*
 * Requests one item's content by path and passes the reply to a caller callback. The constructor
 * used decides how the reply is decoded: one overload hands the content to the callback as byte
 * chunks, the other as a string. The request itself only writes the path given at construction.
 */
using Wellano.Persistence.Core;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Input to client: complete path
/// Output from client: item content
/// Invariants: none
///
/// Version TIo can be Io.Chunking.Writer
/// </summary>
public sealed class GetContentClient<T> : IExchange where T : ValidPathBase
{
  private readonly string exchangeName;
  private readonly T contentName;
  private readonly PayloadParser contentParser;

  public GetContentClient(string exchangeName, T contentName, 
    Action<ReadOnlyMemory<byte>> processContentChunk)
  {
    this.exchangeName = exchangeName;
    this.contentName = contentName;
    this.contentParser = new PayloadParserChunks(processContentChunk);
  }

  public string ExchangeName() => this.exchangeName;

  public GetContentClient(string exchangeName, T contentName, Action<string> processContentString)
  {
    this.exchangeName = exchangeName;
    this.contentName = contentName;
    this.contentParser = new PayloadParserString(processContentString);
  }

  public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, 
    CancellationToken cancellationToken) where TIo : Io.IWrite
  {
    await writer.WritePathAsync(this.contentName, cancellationToken);
  }

  public IEnumerable<PayloadParser> GetPayloadParsers()
  {
    // A single parser means this exchange takes only one reply unit from the server.
    yield return this.contentParser;
  }
}
