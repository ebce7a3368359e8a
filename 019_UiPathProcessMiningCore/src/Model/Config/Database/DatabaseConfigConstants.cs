/*
 * Configuration section names for database settings: one general "Databases" name and five further
 * names, one for each database's settings.
 */
namespace UiPath.ProcessMining.Core.Model.Config.Database;

public static class DatabaseConfigConstants
{
    public const string SectionName = "Databases";
    public const string MetaDataSectionName = "MetaData";
    public const string WarehouseSectionName = "DataWarehouse";
    public const string OmsSectionName = "OMS";
    public const string ProvisioningSectionName = "Provisioning";
    public const string InsightsStagingDbSectionName = "InsightsStagingDb";
}
