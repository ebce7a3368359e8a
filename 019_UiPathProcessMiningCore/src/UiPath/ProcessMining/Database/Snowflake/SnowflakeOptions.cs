namespace UiPath.ProcessMining.Database.Snowflake;

/// <summary>
/// Settings of a Snowflake warehouse, bound from configuration by name.
/// </summary>
public record SnowflakeOptions
{
    public string Db { get; set; } = string.Empty;

    public string Schema { get; set; } = string.Empty;
}
