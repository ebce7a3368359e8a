/*
 * Checks that ConfigureDatabases reads a Databases configuration section and registers the
 * metadata context and the SQL Server options. Every registered core service must resolve inside a
 * scope. A Snowflake metadata type makes the call throw InvalidOperationException.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Database.SqlServer;

namespace UiPath.ProcessMining.Core.Tests;

public class DatabaseHostingTests
{
    private static IConfigurationSection Databases(string metadataType) => new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
    {
        ["Databases:MetaData:Type"] = metadataType, ["Databases:MetaData:Server"] = "127.0.0.1", ["Databases:MetaData:InitialCatalog"] = "metadata",
        ["Databases:DataWarehouse:Type"] = "Microsoft", ["Databases:DataWarehouse:InitialCatalog"] = "warehouse",
    }).Build().GetSection("Databases");

    [Fact]
    public void ConfigureDatabases_registers_the_metadata_context_and_the_SQL_Server_query_services_and_refuses_another_metadata_store()
    {
        var services = new ServiceCollection().AddLogging();
        services.ConfigureDatabases(Databases("Microsoft"));
        // Only service types from the core assembly are checked, and they are collected before the
        // provider is built.
        var registered = services.Select(d => d.ServiceType).Where(t => t.Assembly == typeof(MetadataDbContext).Assembly).ToList();

        // ValidateScopes makes resolving a scoped service from the root fail, so each service is
        // resolved inside a scope.
        using var provider = services.BuildServiceProvider(new ServiceProviderOptions { ValidateScopes = true });
        using var scope = provider.CreateScope();
        Assert.All(registered, t => Assert.NotNull(scope.ServiceProvider.GetRequiredService(t)));
        Assert.Contains("Initial Catalog=metadata", scope.ServiceProvider.GetRequiredService<MetadataDbContext>().Database.GetConnectionString());
        // The warehouse options, named DataWarehouse, report the metadata server, although only
        // the MetaData section sets Server.
        var warehouse = provider.GetRequiredService<IOptionsMonitor<SqlServerOptions>>().Get("DataWarehouse");
        Assert.Equal(("127.0.0.1", "warehouse"), (warehouse.Server, warehouse.InitialCatalog));

        Assert.Throws<InvalidOperationException>(() => new ServiceCollection().ConfigureDatabases(Databases("Snowflake")));
    }
}
