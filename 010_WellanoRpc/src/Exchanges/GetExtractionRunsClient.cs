using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Input to client: run name to get log for.
/// Output from client: list of each log and its content in a single string
///
/// version TIo can be MemoryMappedViewAccessorEx
/// </summary>
public class GetExtractionRunsClient : IExchange, IRpcResultClient<List<(ValidLogPath, string)>>
{
  private readonly ValidPath extractionName;
  private readonly PayloadParser logNameParser;
  private readonly PayloadParser logContentParser;
  private ValidLogPath? currentName;

  public string ExchangeName() => "get-log-list-extraction";

  public List<(ValidLogPath, string)> Result { get; } = new();

  public GetExtractionRunsClient(ValidPath extractionName)
  {
    this.extractionName = extractionName;
    this.logNameParser = new PayloadParserPath<ValidLogPath>(s => this.currentName = s);
    // Each content is paired with the name parsed just before it, so the server must send each
    // name before its content.
    this.logContentParser = new PayloadParserString(content => Result.Add((currentName!, content)));
  }

  public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, 
      CancellationToken cancellationToken) where TIo : Io.IWrite
  {
    await writer.WritePathAsync(extractionName, cancellationToken);
  }

  public IEnumerable<PayloadParser> GetPayloadParsers()
  {
    // Alternates name and content parsers forever, so the sequence itself places no limit on the
    // run count, zero included.
    while (true)
    {
      yield return logNameParser;
      yield return logContentParser;
    }
  }
}
