/*
 * Sets up the EF Core context for the metadata database, whose model depends on a schema name held
 * by a separate service. The custom cache key factory puts that schema into EF's model cache key,
 * so contexts for different schemas do not share one cached model. OnConfiguring adds the
 * telemetry interceptors when settings enable them and swaps in the cache key factory and
 * migrations assembly. OnModelCreating applies the entity configurations and the ProcessApp
 * discriminator. The design-time factory builds a context from configuration files for EF tooling.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.DataProtection.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Migrations;
using UiPath.ProcessMining.Core.Services.AppJsonMigration;
using UiPath.ProcessMining.Core.Services.Telemetry;
using UiPath.ProcessMining.Database.SqlServer;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// Shared holder for the schema the context maps to; null leaves the model's default schema unset.
/// </summary>
public class MetadataDbContextSchemaNameService
{
    public string? SchemaName { get; set; }
}

/// <summary>
/// EF caches one built model per key, and OnModelCreating reads the schema, so the schema must be
/// part of the key.
/// </summary>
public class MetadataDbModelCacheKeyFactory : IModelCacheKeyFactory
{
    /// <summary>
    /// For a MetadataDbContext the key is (type, Schema, designTime), so schema "a" and schema "b"
    /// build two models; for any other context only the type is used.
    /// </summary>
    public object Create(DbContext context, bool designTime) =>
        context is MetadataDbContext mdbContext ? (context.GetType(), mdbContext.Schema, designTime) : context.GetType();

    /// <summary>
    /// Delegates to the main overload with designTime set to false.
    /// </summary>
    public object Create(DbContext context) => Create(context, false);
}

public sealed class MetadataDbContext : DbContext, IDataProtectionKeyContext
{
    private readonly ITelemetryService _telemetryService;
    private readonly MetadataDbContextSchemaNameService _schemaNameService;
    private readonly ILogger<MetadataDbContext> _logger;
    private readonly TelemetrySettings _telemetrySettings;

    public MetadataDbContext(
        ITelemetryService telemetryService,
        [NotNull] DbContextOptions<MetadataDbContext> options,
        MetadataDbContextSchemaNameService schemaNameService,
        IOptions<TelemetrySettings> telemetrySettings,
        ILogger<MetadataDbContext> logger)
        : base(options)
    {
        _telemetryService = telemetryService;
        _schemaNameService = schemaNameService;
        _logger = logger;
        _telemetrySettings = telemetrySettings.Value;
    }

    /// <summary>
    /// For callers without a telemetry service, this passes a new DummyTelemetryService to the main
    /// constructor.
    /// </summary>
    public MetadataDbContext([NotNull] DbContextOptions<MetadataDbContext> options, MetadataDbContextSchemaNameService schemaNameService, IOptions<TelemetrySettings> telemetrySettings, ILogger<MetadataDbContext> logger)
        : this(new DummyTelemetryService(), options, schemaNameService, telemetrySettings, logger) { }

    /// <summary>
    /// Falls back to "dbo" when no schema is set, so the cache key is never built from a null
    /// schema.
    /// </summary>
    public string Schema => _schemaNameService.SchemaName ?? "dbo";
    public DbSet<Audit> Audits { get; set; }
    public DbSet<BackgroundJob> BackgroundJobs { get; set; }
    public DbSet<DataProtectionKey> DataProtectionKeys { get; set; }
    public DbSet<Ingestion> Ingestions { get; set; }
    public DbSet<ConfiguredProcessAppPermission> ConfiguredProcessAppPermissions { get; set; }
    public DbSet<ConfiguredTenantPermission> ConfiguredTenantPermissions { get; set; }
    public DbSet<Principal> Principals { get; set; }
    public DbSet<ProcessApp> ProcessApps { get; set; }
    public DbSet<AgenticProcessApp> AgenticProcessApps { get; set; }
    public DbSet<ProcessAppPermission> ProcessAppPermissions { get; set; }
    public DbSet<TenantPermission> TenantPermissions { get; set; }
    public DbSet<Role> Roles { get; set; }
    public DbSet<Tenant> Tenants { get; set; }
    public DbSet<Organization> Organizations { get; set; }
    public DbSet<ProcessAppVersion> ProcessAppVersions { get; set; }
    public DbSet<ProcessAppVersionMetadata> ProcessAppVersionMetadata { get; set; }
    public DbSet<ProcessAppEdit> ProcessAppEdits { get; set; }
    public DbSet<ProcessAppPublication> ProcessAppPublishHistory { get; set; }
    public DbSet<UserDataEntry> UserData { get; set; }
    public DbSet<ConfiguredRestrictedField> ConfiguredRestrictedFields { get; set; }
    public DbSet<ConfiguredRestrictedFieldAssignment> ConfiguredRestrictedFieldAssignments { get; set; }
    public DbSet<RestrictedField> RestrictedFields { get; set; }
    public DbSet<ConfiguredSetOfRules> ConfiguredSetOfRules { get; set; }
    public DbSet<ConfiguredSetOfRulesAssignment> ConfiguredSetOfRulesAssignments { get; set; }
    public DbSet<SetOfRules> SetOfRules { get; set; }
    public DbSet<Stage> Stages { get; set; }
    public DbSet<FilterCollection> FilterCollections { get; set; }
    public DbSet<DataMigration> DataMigrations { get; set; }
    public DbSet<TransformationFileRunInfoEntry> TransformationFileRunInfo { get; set; }
    public DbSet<Connection> Connections { get; set; }
    public DbSet<Extraction> Extractions { get; set; }
    public DbSet<ExtractionClientUsage> ExtractionClientUsage { get; set; }
    public DbSet<ConfiguredTransaction> ConfiguredTransactions { get; set; }
    public DbSet<AppProtectedObject> AppProtectedObjects { get; set; }
    public DbSet<ScheduledPipeline> ScheduledPipelines { get; set; }
    public DbSet<ConnectionTable> ConnectionTables { get; set; }

    /// <summary>
    /// Detaches every entity the context is tracking.
    /// </summary>
    public void ChangeTrackerClear() => ChangeTracker.Clear();

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Interceptors are added only when telemetry is enabled, each given its own duration
        // threshold.
        if (_telemetrySettings.Enabled)
        {
            optionsBuilder.AddInterceptors(
                new TelemetryInterceptor(
                    _telemetryService,
                    _logger,
                    _telemetrySettings.ConnectionDurationThreshold),
                new TelemetryTransactionInterceptor(
                    _telemetryService,
                    _logger,
                    _telemetrySettings.TransactionDurationThreshold));
        }

        // Both are EF internal services; replacing the cache key factory is what makes the
        // schema-aware key above take effect.
        optionsBuilder
            .ReplaceService<IModelCacheKeyFactory, MetadataDbModelCacheKeyFactory>()
            .ReplaceService<IMigrationsAssembly, DataMigrationsAssembly>();

        base.OnConfiguring(optionsBuilder);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);

        // TryGetService returns null when a converter is not registered, so the configurations
        // below may receive null.
        var importJsonConverter = Database.TryGetService<IProcessAppMigrationConverter>();
        var editJsonConverter = Database.TryGetService<IProcessAppEditMigrationConverter>();

        // These three configurations take a converter argument, so they are constructed here with
        // it instead of being left to the assembly scan.
        modelBuilder.ApplyConfiguration(new ProcessAppEntityConfiguration(importJsonConverter));
        modelBuilder.ApplyConfiguration(new ProcessAppEditEntityConfiguration(editJsonConverter));
        modelBuilder.ApplyConfiguration(new ConfiguredRestrictedFieldAssignmentEntityConfiguration(importJsonConverter));

        // The default schema comes straight from the service and can be null, unlike the "dbo"
        // fallback in Schema.
        modelBuilder
            .HasDefaultSchema(_schemaNameService.SchemaName)
            .ApplyConfigurationsFromAssembly(typeof(MetadataDbContext).Assembly);

        // ProcessApp and AgenticProcessApp share one table; a CreatedByService column decides the
        // type, ProcessMining giving ProcessApp and Maestro giving AgenticProcessApp.
        modelBuilder.Entity<ProcessApp>()
            .HasDiscriminator<CreatedByService>(nameof(CreatedByService))
            .HasValue<ProcessApp>(CreatedByService.ProcessMining)
            .HasValue<AgenticProcessApp>(CreatedByService.Maestro);
    }
}

/// <summary>
/// Used by EF design-time tools, which call the parameterless constructor.
/// </summary>
public class MetadataDbContextFactory : IDesignTimeDbContextFactory<MetadataDbContext>
{
    private readonly ITelemetryService _telemetryService;
    private readonly IOptions<TelemetrySettings> _telemetrySettings;
    private readonly ILogger<MetadataDbContext> _logger;

    /// <summary>
    /// Uses default telemetry settings, in which Enabled is false, so no interceptors are added,
    /// and a logger that discards output.
    /// </summary>
    public MetadataDbContextFactory()
    {
        _telemetryService = new DummyTelemetryService();
        _telemetrySettings = new OptionsWrapper<TelemetrySettings>(new TelemetrySettings());
        _logger = new NullLogger<MetadataDbContext>();
    }

    public MetadataDbContextFactory(
        ITelemetryService telemetryService,
        IOptions<TelemetrySettings> telemetrySettings,
        ILogger<MetadataDbContext> logger)
    {
        _telemetryService = telemetryService;
        _telemetrySettings = telemetrySettings;
        _logger = logger;
    }

    public MetadataDbContext CreateDbContext(string[] args)
    {
        // Later sources override earlier ones, so user secrets win over environment variables,
        // which win over the JSON files; appsettings.Development.json is required and a missing
        // file throws.
        var builder = new ConfigurationBuilder()
            .AddJsonFile("appsettings.json", true)
            .AddJsonFile("appsettings.Development.json", false)
            .AddEnvironmentVariables()
            .AddUserSecrets<MetadataDbContextFactory>();
        var configuration = builder.Build();

        // Reads the "Databases:MetaData" section, whose values are bound onto SqlServerOptions to
        // build the connection string.
        var databaseSection = configuration.GetSection("Databases").GetSection("MetaData");

        var optionsBuilder = new DbContextOptionsBuilder<MetadataDbContext>();
        var sqlServerOptions = new SqlServerOptions();
        databaseSection.Bind(sqlServerOptions);
        var connectionStringBuilder = new SqlServerConnectionStringBuilder(sqlServerOptions);
        optionsBuilder.UseSqlServer(connectionStringBuilder.ConnectionString);

        // A fresh schema service has a null SchemaName, so the design-time model has no default
        // schema and its cache key uses "dbo".
        return new MetadataDbContext(_telemetryService, optionsBuilder.Options, new MetadataDbContextSchemaNameService(), _telemetrySettings, _logger);
    }
}
