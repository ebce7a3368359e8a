using Wellano.Io;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Input to client: complete path
/// Output from client: item content
/// Invariants: none
///
/// Version TIo can be Io.Chunking.Writer
/// </summary>
public sealed class GetContentSingleClient : IExchange
{
  private readonly string exchangeName;
  private readonly PayloadParser contentParser;

  /// <summary>
  /// The request is empty; the server alone picks the content, which arrives as one string.
  /// </summary>
  public GetContentSingleClient(string exchangeName, Action<string> processContentString)
  {
    this.exchangeName = exchangeName;
    this.contentParser = new PayloadParserString(processContentString);
  }

  public string ExchangeName() => this.exchangeName;

  /// <summary>
  /// Nothing is written, because the request carries no payload.
  /// </summary>
  public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, 
    CancellationToken cancellationToken) where TIo : Io.IWrite
  {
    return Task.CompletedTask;
  }

  public IEnumerable<PayloadParser> GetPayloadParsers()
  {
    yield return this.contentParser;
  }
}
