namespace UiPath.ProcessMining.Database.Abstract;

/// <summary>
/// Kind of database a "Databases" configuration section names in its Type key; Microsoft and
/// SQLServer are two names of the same kind.
/// </summary>
public enum DatabaseType
{
    Microsoft = 0,
    SQLServer = Microsoft,
    Snowflake = 1,
}
