/*
 * Implicit values run from Pending as 0 to Error as 5, so reordering the members renumbers them.
 */
namespace UiPath.ProcessMining.Core.Entities
{
    public enum DataMigrationStatus
    {
        Pending,
        Running,
        Failed,
        Done,
        Skipped,
        Error
    }
}
