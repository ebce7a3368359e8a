/*
 * Tests two repositories against EF Core in-memory databases. The extractor-usage repository keeps
 * one row per extractor and moves it from New to Uploaded only when given that row's exact
 * UpdatedAt. The publish-history repository copies the newest publication of one app into another
 * app. A new GUID per test keeps each test's data apart.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Repositories.IntegratedExtractors;
using UiPath.ProcessMining.Core.Repositories.ProcessAppPublishHistory;

namespace UiPath.ProcessMining.Core.Tests;

public class RepositoryTests
{
    /// <summary>
    /// Each call returns a new context, but the in-memory store is found by name, so two contexts
    /// built with the same name see the same rows.
    /// </summary>
    private static MetadataDbContext Db(string name) =>
        new(new DbContextOptionsBuilder<MetadataDbContext>().UseInMemoryDatabase(name).Options,
            new MetadataDbContextSchemaNameService(), Options.Create(new TelemetrySettings()), NullLogger<MetadataDbContext>.Instance);

    [Fact]
    public async Task Extractor_usage_is_kept_once_per_extractor_and_marked_uploaded_only_for_the_copy_that_was_read()
    {
        var name = Guid.NewGuid().ToString();
        var (id, at) = (ExtractorId.New(), new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc));
        ExtractionClientUsage Usage(string data) => new()
            { ExtractorId = id, UsageData = data, Version = "1.0", LicenseSerial = "serial", Product = "agent", UpdatedAt = at };

        // The upserts run in a context that is disposed before the reads, so the second context
        // can only see what the first one stored.
        await using (var db = Db(name))
        {
            var repository = new ExtractionClientUsageRepository(db);
            await repository.UpsertExtractionClientUsageAsync(Usage("first"), CancellationToken.None);
            // The same ExtractorId is upserted twice, so the second call replaces the first row
            // rather than adding another.
            await repository.UpsertExtractionClientUsageAsync(Usage("second"), CancellationToken.None);
        }

        await using (var db = Db(name))
        {
            var repository = new ExtractionClientUsageRepository(db);
            var usage = Assert.Single(await repository.GetExtractionsClientUsageWithStatusAsync(ExtractionClientUsageStatus.New, CancellationToken.None));
            Assert.Equal("second", usage.UsageData);

            // A timestamp one second later than the stored UpdatedAt leaves the row New; only the
            // exact UpdatedAt of the copy that was read moves it to Uploaded.
            await repository.MarkExtractionClientUsageAsUploadedAsync(id, at.AddSeconds(1), CancellationToken.None);
            Assert.Single(await repository.GetExtractionsClientUsageWithStatusAsync(ExtractionClientUsageStatus.New, CancellationToken.None));
            await repository.MarkExtractionClientUsageAsUploadedAsync(id, at, CancellationToken.None);
            Assert.Empty(await repository.GetExtractionsClientUsageWithStatusAsync(ExtractionClientUsageStatus.New, CancellationToken.None));
            Assert.Single(await repository.GetExtractionsClientUsageWithStatusAsync(ExtractionClientUsageStatus.Uploaded, CancellationToken.None));
        }
    }

    [Fact]
    public async Task Cloning_an_app_copies_the_latest_republish_of_its_newest_published_version()
    {
        await using var db = Db(Guid.NewGuid().ToString());
        var (source, copy) = (AppId.New(), AppId.New());
        var at = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Two publications of the same EditVersion that differ only in the DbtTimestamp checked
        // below, one day apart.
        foreach (var dbt in new[] { at, at.AddDays(1) })
        {
            db.ProcessAppPublishHistory.Add(new ProcessAppPublication(source, null, new EditVersion(3), dbt, at, false) { Id = Guid.NewGuid() });
            await db.SaveChangesAsync();
        }
        // The second dependency is null!, so the cloning call must not use it.
        var repository = new ProcessAppPublishHistoryRepository(db, null!);

        await repository.CloneAppPublishHistoryAsync(TenantId.New(), source, copy, CancellationToken.None);

        // Exactly one row is copied, and among equal versions the later DbtTimestamp is the one
        // chosen.
        var cloned = Assert.Single(db.ProcessAppPublishHistory.Where(p => p.AppId == copy));
        Assert.Equal((new EditVersion(3), at.AddDays(1)), (cloned.Version, cloned.DbtTimestamp));
    }
}
