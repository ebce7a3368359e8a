namespace UiPath.ProcessMining.Database.SqlServer;

/// <summary>
/// Settings of a SQL Server database, bound from a "Databases" section by name.
/// </summary>
public class SqlServerOptions
{
    public string Server { get; set; } = string.Empty;

    public string InitialCatalog { get; set; } = string.Empty;

    public string? UserId { get; set; }

    public string? Password { get; set; }

    public bool UseManagedIdentity { get; set; }

    public string ConnectionString => new SqlServerConnectionStringBuilder(this).ConnectionString;

    /// <summary>
    /// Leaves the password out, as the result is logged.
    /// </summary>
    public override string ToString() => $"Server={Server}; InitialCatalog={InitialCatalog}; UserId={UserId}; UseManagedIdentity={UseManagedIdentity}";
}
