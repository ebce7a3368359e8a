using Microsoft.Data.SqlClient;

namespace UiPath.ProcessMining.Database.SqlServer;

/// <summary>
/// Builds a SQL Server connection string from <see cref="SqlServerOptions"/>: user and password
/// when given, the managed identity when asked for.
/// </summary>
public class SqlServerConnectionStringBuilder
{
    private readonly SqlConnectionStringBuilder _builder;

    public SqlServerConnectionStringBuilder(SqlServerOptions options)
    {
        _builder = new SqlConnectionStringBuilder { DataSource = options.Server, InitialCatalog = options.InitialCatalog };
        if (options.UseManagedIdentity)
            _builder.Authentication = SqlAuthenticationMethod.ActiveDirectoryManagedIdentity;
        if (!string.IsNullOrEmpty(options.UserId))
            _builder.UserID = options.UserId;
        if (!string.IsNullOrEmpty(options.Password))
            _builder.Password = options.Password;
    }

    public string ConnectionString => _builder.ConnectionString;
}
