/*
 * Builds the metadata context against the SQL Server provider without opening a connection. It
 * checks that the EF Core model and every migration can be produced, and that the schema name
 * service decides the schema the model uses.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Tests;

public class MetadataModelTests
{
    [Fact]
    public void The_model_builds_for_SQL_Server_and_every_migration_is_found_and_generates()
    {
        var options = new DbContextOptionsBuilder<MetadataDbContext>().UseSqlServer("Server=127.0.0.1;Database=metadata;Encrypt=False").Options;
        using var db = new MetadataDbContext(options, new MetadataDbContextSchemaNameService(), Options.Create(new TelemetrySettings()), NullLogger<MetadataDbContext>.Instance);

        Assert.Contains(db.Model.GetEntityTypes(), e => e.ClrType == typeof(Stage));
        // The number of concrete Migration subclasses in the context's assembly must equal the
        // migrations EF discovers, so a class EF does not pick up is caught. Migration ids sort by
        // their leading timestamp, so Initial comes first.
        var migrations = db.Database.GetMigrations().ToList();
        var classes = typeof(MetadataDbContext).Assembly.GetTypes().Count(t => t.IsSubclassOf(typeof(Migration)) && !t.IsAbstract);
        Assert.Equal(classes, migrations.Count);
        Assert.Equal("20220120155256_Initial", migrations[0]);
        var assembly = db.GetService<IMigrationsAssembly>();
        // Creating each migration for the provider and reading its up operations runs its Up
        // method without needing a database.
        Assert.All(assembly.Migrations.Values, m => Assert.NotNull(assembly.CreateMigration(m, db.Database.ProviderName).UpOperations));
    }

    [Fact]
    public void Each_schema_builds_its_own_model()
    {
        static MetadataDbContext Context(string? schema) => new(
            new DbContextOptionsBuilder<MetadataDbContext>().UseSqlServer("Server=127.0.0.1;Encrypt=False").Options,
            new MetadataDbContextSchemaNameService { SchemaName = schema }, Options.Create(new TelemetrySettings()), NullLogger<MetadataDbContext>.Instance);
        using var tenant = Context("tenant_1");
        // A null schema name leaves the entity type with no schema, so the provider's default
        // applies.
        using var dbo = Context(null);

        Assert.Equal("tenant_1", tenant.Model.FindEntityType(typeof(Stage))!.GetSchema());
        Assert.Null(dbo.Model.FindEntityType(typeof(Stage))!.GetSchema());
    }
}
