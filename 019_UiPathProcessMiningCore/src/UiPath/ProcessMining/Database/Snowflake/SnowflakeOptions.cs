namespace UiPath.ProcessMining.Database.Snowflake;

/// <summary>
/// Settings of a Snowflake warehouse, bound from configuration by name.
/// </summary>
public record SnowflakeOptions
{
    public string Db { get; set; } = string.Empty;

    public string Schema { get; set; } = string.Empty;

    public string? Account { get; set; }

    public string? Host { get; set; }

    public string? User { get; set; }

    public string? Password { get; set; }

    public string? Role { get; set; }

    public string? Warehouse { get; set; }
}
