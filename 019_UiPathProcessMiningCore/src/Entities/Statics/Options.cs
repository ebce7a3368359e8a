namespace UiPath.ProcessMining.Core.Entities.Statics;

/// <summary>
/// Names under which the database options are registered (see ConfigurationExtensions).
/// </summary>
public static class Options
{
    public const string DataWarehouseOptionsName = "DataWarehouse";
    public const string Provisioning = "Provisioning";
}
