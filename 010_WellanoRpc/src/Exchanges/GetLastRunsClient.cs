/*
 * Receives a stream of runs, each sent as three units: extraction name, run log path and run JSON.
 * Each complete triple is reported to processRun as a RunInfo. The request writes nothing, and
 * GetPayloadParsers cycles the three parsers without end, so the number of runs depends on how
 * many units the server sends.
 */
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Holds the run's JSON as raw, unparsed text.
/// </summary>
public readonly struct RunInfo
{
  public ValidPath ExtractionName { get; }
  public ValidLogPath RunName { get; }
  public string RunJson { get; }
  
  internal RunInfo(ValidPath extractionName, ValidLogPath runName, string runJson)
  {
    ExtractionName = extractionName;
    RunName = runName;
    RunJson = runJson;
  }
}

public class GetLastRunsClient : IExchange
{
  private readonly string exchangeName;
  private readonly PayloadParser extractionNameParser;
  private readonly PayloadParser nameParser;
  private readonly PayloadParser runParser;
  private ValidLogPath? currentRunName;
  private ValidPath? currentExtractionName;
  
  public GetLastRunsClient(string exchangeName, Action<RunInfo> processRun)
  {
    this.exchangeName = exchangeName;

    extractionNameParser = new PayloadParserPath<ValidPath>(s
        => currentExtractionName = s);
    nameParser = new PayloadParserPath<ValidLogPath>(s
        => currentRunName = s);
    runParser = new PayloadParserString(s =>
    {
      // If either name is missing, the JSON unit is dropped. Both names are cleared after each
      // report, so a later triple cannot reuse them.
      if (currentRunName is null || currentExtractionName is null)
      {
        return;
      }
      
      // Call processRun
      var runInfo = new RunInfo(currentExtractionName, currentRunName, s);
      processRun(runInfo);
      currentExtractionName = null;
      currentRunName = null;
    });
  }

  public string ExchangeName() => exchangeName;
  
  public IEnumerable<PayloadParser> GetPayloadParsers()
  {
    while (true)
    {
      yield return this.extractionNameParser;
      yield return this.nameParser;
      yield return this.runParser;
    }
  }

  public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, 
    CancellationToken cancellationToken) where TIo : Io.IWrite
  {
    return Task.CompletedTask;
  }
}
