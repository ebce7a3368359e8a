/*
 * Init-only request record holding what is needed to create a process app: name, data source and
 * its argument, miner type, a JSON model, extraction parameters, an optional data mapping and
 * configured transactions.
 */
using Newtonsoft.Json.Linq;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.DataMapping;

namespace UiPath.ProcessMining.Core.Apps;

public record ProcessAppCreateRequestDto 
{
    public string Name { get; init; } = string.Empty;

    public DataSourceType DataSourceType { get; init; }
    
    public string? DataSourceArgument { get; init; }
    
    public string? Type { get; init; }

    public JObject Model { get; init; } = new JObject();

    public MinerType MinerType { get; init; }
    
    public ConfigurableExtractionParametersDto ConfigurableExtractionParameters { get; init; }

    public DataMappingDto? DataMapping { get; init; } = null!;

    /// <summary>
    /// Defaults to an empty array, so an omitted list enumerates as empty rather than null.
    /// </summary>
    public IEnumerable<ConfiguredTransactionDto> Transactions { get; init; } = Array.Empty<ConfiguredTransactionDto>();
}
