/*
 * Answers a request for the most recent run of one extraction. The single parser stores the
 * extraction name. WriteToOutputAsync then rejects a missing name, checks the Browse privilege on
 * the server and the extraction, and asks the statistics store for the latest run. If a run
 * exists, it writes two units: the run's log path, then its statistics as a JSON string. If none
 * exists, it writes nothing and the client receives no units.
 */
using System.IO;
using System.Text;
using Wellano.Json;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Input to server: Extraction name.
/// Output from server: ValidLogPath and json content for Last Run (by timestamp)
/// </summary>
public sealed class GetLastRunServer : IServerExchange
{
  private readonly AccessControl accessControl;
  private readonly INamedStore<ValidPath, Permission> extractionPermissionStore;

  private readonly PayloadParserPath<ValidPath> extractionNameParser;
  /// <summary>
  /// Null until the parser has read the request.
  /// </summary>
  private ValidPath? extractionName;
  private readonly IStatisticsStore statisticsStore;

  public GetLastRunServer(AccessControl accessControl, 
      INamedStore<ValidPath, Permission> extractionPermissionStore, IStatisticsStore statisticsStore)
  {
    this.extractionNameParser = new PayloadParserPath<ValidPath>(p => this.extractionName = p);
    this.accessControl = accessControl;
    this.extractionPermissionStore = extractionPermissionStore;
    this.statisticsStore = statisticsStore;
  }

  public string ExchangeName() => "get-last-run";
  public Privilege RequiredPrivilege() => Privilege.Browse;
  
  public IEnumerable<PayloadParser> GetPayloadParsers()
  {
    yield return this.extractionNameParser;
  }

  public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, 
    CancellationToken cancellationToken) where TIo : Io.IWrite
  {
    if (this.extractionName == null)
    {
      throw new InvalidOperationException("No extraction name provided.");
    }
    await accessControl.AssertServerAndItemPrivilegeAsync(this.RequiredPrivilege(), this.extractionName,
        this.extractionPermissionStore, cancellationToken);

    var latestRun = await statisticsStore.TryGetLatestRunAsync(this.extractionName, cancellationToken);
    if (latestRun is { } latest)
    {
      // Write the path name
      await writer.WritePathAsync(latest.Identifier, cancellationToken);
      // Write the RunStatistics json contents
      StringBuilder sb = new();
      await using var sw = new StringWriter(sb);
      JsonWriter jw = new(sw);
      latest.Content.WriteJson(jw);
      sw.Flush();
      // The JSON goes out as one string unit, which GetLastRunClient parses back with a
      // JsonReader. That client takes StartedAt from the path's timestamp rather than from this
      // JSON.
      await writer.WriteStringAsync(sb.ToString(), cancellationToken);
    }
  }
}
