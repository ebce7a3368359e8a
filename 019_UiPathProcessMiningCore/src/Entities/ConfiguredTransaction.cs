namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// A transaction (table) configured for a stage's extraction, with its optional date window.
/// </summary>
public class ConfiguredTransaction
{
    public StageId StageId { get; set; }
    public string TransactionName { get; set; } = null!;
    public DateTime? StartDateFilter { get; set; }
    public DateTime? EndDateFilter { get; set; }
    public TenantId TenantId { get; set; }
}
