using System.Data.Common;

namespace UiPath.ProcessMining.Database.Snowflake;

/// <summary>
/// Builds a Snowflake.Data connection string from <see cref="SnowflakeOptions"/>; the account,
/// when not set, is the first label of the host.
/// </summary>
public class SnowflakeConnectionStringBuilder
{
    private readonly DbConnectionStringBuilder _builder = new();

    public SnowflakeConnectionStringBuilder(SnowflakeOptions options)
    {
        Add("account", string.IsNullOrEmpty(options.Account) ? options.Host?.Split('.')[0] : options.Account);
        Add("host", options.Host);
        Add("user", options.User);
        Add("password", options.Password);
        Add("db", options.Db);
        Add("schema", options.Schema);
        Add("warehouse", options.Warehouse);
        Add("role", options.Role);
    }

    private void Add(string key, string? value)
    {
        if (!string.IsNullOrEmpty(value))
            _builder[key] = value;
    }

    public string ConnectionString => _builder.ConnectionString;
}
