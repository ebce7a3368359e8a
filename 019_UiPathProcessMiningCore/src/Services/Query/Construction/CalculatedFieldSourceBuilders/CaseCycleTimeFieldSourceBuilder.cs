namespace UiPath.ProcessMining.Core.Services.Query.Construction.CalculatedFieldSourceBuilders;

internal class CaseCycleTimeFieldSourceBuilder : ICalculatedFieldSourceBuilder
{
    /// <summary>
    /// Alias of the calculated case cycle time column.
    /// </summary>
    public string ColumnAlias => "CalculatedCycleTime";
}
