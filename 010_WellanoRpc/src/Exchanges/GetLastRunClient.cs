using System.IO;
using Wellano.Json;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Input to client: Extraction name.
/// Output from client: ValidLogPath and json content for Last Run (by timestamp)
/// </summary>
public class GetLastRunClient : IExchange
{
  private readonly PayloadParser nameParser;
  private readonly PayloadParser runParser;
  private ValidLogPath? currentRunName;
  private readonly ValidPath extractionName;

  public GetLastRunClient(ValidPath extractionName, 
      Action<Resource<ValidLogPath, RunStatistics>> processRun)
  {
    this.extractionName = extractionName;

    this.nameParser = new PayloadParserPath<ValidLogPath>(s
        => currentRunName = s);
    this.runParser = new PayloadParserString(s =>
    {
      // Content that arrives without a preceding run name is dropped.
      if (currentRunName is null)
      {
        return;
      }
      
      // Parse s as a single lined json into a RunStatistics object
      StringReader sr = new(s);
      JsonReader jsonReader = new(sr);
      RunStatistics runStatistics = new();
      // StartedAt is set after reading, so the path timestamp replaces any value taken from the
      // JSON.
      runStatistics.ReadJson(jsonReader);
      
      // Add path datetime timestamp as StartedAt
      runStatistics.StartedAt = currentRunName.GetUtcDateTime();
      // Call processRun
      processRun(currentRunName.WithContent(runStatistics));
      // Reset so a second content unit cannot reuse this run's name.
      currentRunName = null;
    });
  }

  public string ExchangeName() => "get-last-run";
  
  /// <summary>
  /// At most one name and run pair is read. When the server has no run, processRun is never called.
  /// </summary>
  public IEnumerable<PayloadParser> GetPayloadParsers()
  {
    yield return this.nameParser;
    yield return this.runParser;
  }

  public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, 
    CancellationToken cancellationToken) where TIo : Io.IWrite
  {
    // Write the extraction name
    await writer.WritePathAsync(extractionName, cancellationToken);
  }
}
