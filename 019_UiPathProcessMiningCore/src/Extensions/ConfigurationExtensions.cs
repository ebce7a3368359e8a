/*
 * Turns the "Databases" configuration section into connection strings, option bindings and
 * dependency-injection registrations for the metadata database, the data warehouse and the OMS
 * database. The metadata database must be SQL Server; any other type throws, both when building
 * its connection string and when registering services. The warehouse type picks between Snowflake
 * and SQL Server implementations of the same set of interfaces. ConfigureDatabases also sets
 * Dapper's process-wide command timeout, so it affects every Dapper call in the process, not only
 * warehouse queries.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.Mining;
using UiPath.ProcessMining.Database.Abstract;
using UiPath.ProcessMining.Database.Snowflake;
using UiPath.ProcessMining.Database.SqlServer;
using Dapper;
using UiPath.ProcessMining.Core.Services.Provisioning;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Services.Automation;
using UiPath.ProcessMining.Core.Services.Query.Services.Percentile;
using UiPath.ProcessMining.Core.Services.Warehouse;
using UiPath.ProcessMining.Core.Services.Query.Generation;

namespace UiPath.ProcessMining.Core.Extensions;

public static class ConfigurationExtensions
{
    /// <summary>
    /// Reads Databases:DataWarehouse:Type from the root configuration; when the key is missing,
    /// GetValue yields the enum's default value rather than throwing.
    /// </summary>
    public static DatabaseType GetWarehouseDatabaseType(this IConfiguration configuration)
    {
        var databasesConfiguration = configuration.GetSection("Databases");
        var dwSection = databasesConfiguration.GetSection("DataWarehouse");
        return dwSection.GetValue<DatabaseType>("Type");
    }

    public static string GetMetadataDatabaseConnectionString(this IConfigurationSection dbSettings)
    {
        var section = dbSettings.GetSection("MetaData");

        var type = section.GetValue<DatabaseType>("Type");
        // Only SQL Server is accepted for metadata, matching the check in ConfigureDatabases.
        if (type != DatabaseType.Microsoft)
            throw new InvalidOperationException($"Unsupported type {type} for metadata db");

        var mdOptions = new SqlServerOptions();
        // Bind copies only the keys present in the section onto the options, so absent keys keep
        // the SqlServerOptions defaults.
        section.Bind(mdOptions);
        var builder = new SqlServerConnectionStringBuilder(mdOptions);

        return builder.ConnectionString;
    }

    public static IServiceCollection ConfigureDatabases(this IServiceCollection services, IConfigurationSection dbSettings)
    {
        var metadataSection = dbSettings.GetSection("MetaData");
        var metadataDbType = metadataSection.GetValue<DatabaseType>("Type");

        var warehouseSection = dbSettings.GetSection("DataWarehouse");
        var warehouseDbType = warehouseSection.GetValue<DatabaseType>("Type");
        if (metadataDbType == DatabaseType.Microsoft)
        {
            // ConfigureAll runs for every named SqlServerOptions instance, so "DataWarehouse" and
            // "OMS" first receive the metadata values and then have their own sections bound over
            // them, because named Configure calls registered later run afterwards.
            services.ConfigureAll<SqlServerOptions>(o => metadataSection.Bind(o));
            // This lambda runs whenever a context is built, so options and the schema name are
            // resolved from the current provider each time.
            services.AddDbContext<MetadataDbContext>((serviceProvider, options) =>
            {
                var optionsMonitor = serviceProvider.GetRequiredService<IOptionsMonitor<SqlServerOptions>>();
                // The "MetaData" instance has no named Configure call, so it holds only what the
                // ConfigureAll binding gave it.
                var mdSqlOptions = optionsMonitor.Get("MetaData");

                var schema = serviceProvider.GetRequiredService<MetadataDbContextSchemaNameService>().SchemaName;

                var builder = new SqlServerConnectionStringBuilder(mdSqlOptions);

                options.UseSqlServer(builder.ConnectionString, builder =>
                {
                    // Placing the migrations history table in the resolved schema keeps a separate
                    // migration record for each schema.
                    builder.ExecutionStrategy(c => new CustomSqlExecutionStrategy(c)).MigrationsHistoryTable("__EFMigrationsHistory", schema);
                });
            });
            services.AddScoped<MetadataDbContextSchemaNameService>(_ => new MetadataDbContextSchemaNameService());
        }
        else
        {
            throw new InvalidOperationException($"Unsupported type {metadataDbType} for metadata db");
        }

        // These query services are registered whatever the warehouse type is.
        services.AddScoped<IDataQueryCompiler, DataQueryCompiler>();
        services.AddScoped<IDataPipelineQueryCompiler, DataPipelineQueryCompiler>();
        services.AddScoped<IMiningQueryService, MiningQueryService>();
        services.AddScoped<IQueryExecutor, QueryExecutor>();
        // A warehouse type other than Snowflake or Microsoft matches no case, so none of the
        // warehouse services below are registered.
        switch (warehouseDbType)
        {
            case DatabaseType.Snowflake:
                // Every SnowflakeOptions instance gets the DataWarehouse values; the
                // "Provisioning" and "InsightsStagingDb" instances then have their own subsections
                // bound on top.
                services.ConfigureAll<SnowflakeOptions>(options => warehouseSection.Bind(options))
                    .Configure<SnowflakeOptions>("Provisioning", dbSettings.GetSection("DataWarehouse:Provisioning"))
                    .Configure<SnowflakeOptions>("InsightsStagingDb", dbSettings.GetSection("DataWarehouse:InsightsStagingDb"));
                services.AddScoped<IWarehouseExecutionService, SnowflakeWarehouseExecutionService>();
                services.AddScoped<IQueryPercentileService, SnowflakeQueryPercentileService>();
                services.AddSingleton<IWarehouseConnectionFactory, SnowflakeConnectionFactory>();
                services.AddSingleton<IWarehouseConnectionPool, SnowflakeConnectionPool>();
                services.AddScoped<IInsightsStagingDbQueryExecutor, SnowflakeInsightsStagingDbQueryExecutor>();
                services.AddScoped<IDataPipelineStagingDbQueryGenerator, SnowflakeDataPipelineStagingDbQueryGenerator>();
                services.AddScoped<ISqlTargetTransformerService, SnowflakeTransformerService>();
                services.AddScoped<IDataWarehouseInfoService, SnowflakeDataWarehouseInfoService>();
                services.AddScoped<IAutomationAppsQueries, SnowflakeAutomationAppsQueries>();
                // InsightsProvisioningService is registered only on the Snowflake path.
                services.AddScoped<InsightsProvisioningService>();
                break;
            case DatabaseType.Microsoft:
                // Overlays the warehouse section on the metadata values that ConfigureAll already
                // put on this named instance.
                services.Configure<SqlServerOptions>("DataWarehouse", warehouseSection);
                services.AddScoped<IWarehouseExecutionService, SqlWarehouseExecutionService>();
                services.AddScoped<IQueryPercentileService, SqlServerQueryPercentileService>();
                services.AddSingleton<IWarehouseConnectionFactory, SqlWarehouseConnectionFactory>();
                services.AddSingleton<IWarehouseConnectionPool, SqlWarehouseConnectionPool>();
                services.AddScoped<IInsightsStagingDbQueryExecutor, SqlInsightsReadDbQueryExecutor>();
                services.AddScoped<IDataPipelineStagingDbQueryGenerator, SqlServerDataPipelineReadDbQueryGenerator>();
                services.AddScoped<ISqlTargetTransformerService, SqlServerTransformerService>();
                services.AddScoped<IDataWarehouseInfoService, SqlDataWarehouseInfoService>();
                services.AddScoped<IAutomationAppsQueries, SqlServerAutomationAppsQueries>();
                break;
        }

        var omsSection = dbSettings.GetSection("OMS");
        // Like "DataWarehouse", "OMS" starts from the metadata values and then takes any keys set
        // under Databases:OMS.
        services.Configure<SqlServerOptions>("OMS", omsSection);

        // nameof yields "CommandTimeout", so this reads Databases:DataWarehouse:CommandTimeout;
        // when the key is absent, Dapper's timeout is left unchanged.
        var commandTimout = warehouseSection.GetValue<int?>(nameof(SqlMapper.Settings.CommandTimeout));
        if (commandTimout.HasValue)
            SqlMapper.Settings.CommandTimeout = commandTimout;
        return services;
    }
}
