namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// The state of one data migration step, stored by its status name.
/// </summary>
public class DataMigration
{
    public string MigrationId { get; set; } = null!;
    public DataMigrationStatus Status { get; set; } = DataMigrationStatus.Pending;
    public DateTime Created { get; set; }
    public DateTime LastModified { get; set; }
}
