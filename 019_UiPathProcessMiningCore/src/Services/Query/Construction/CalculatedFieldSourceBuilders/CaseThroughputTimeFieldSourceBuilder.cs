namespace UiPath.ProcessMining.Core.Services.Query.Construction.CalculatedFieldSourceBuilders;

internal class CaseThroughputTimeFieldSourceBuilder : ICalculatedFieldSourceBuilder
{
    /// <summary>
    /// Alias of the calculated case throughput time column.
    /// </summary>
    public string ColumnAlias => "CalculatedThroughputTime";
}
