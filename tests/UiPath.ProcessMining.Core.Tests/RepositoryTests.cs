using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Repositories.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Tests;

public class RepositoryTests
{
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

        await using (var db = Db(name))
        {
            var repository = new ExtractionClientUsageRepository(db);
            await repository.UpsertExtractionClientUsageAsync(Usage("first"), CancellationToken.None);
            await repository.UpsertExtractionClientUsageAsync(Usage("second"), CancellationToken.None);
        }

        await using (var db = Db(name))
        {
            var repository = new ExtractionClientUsageRepository(db);
            var usage = Assert.Single(await repository.GetExtractionsClientUsageWithStatusAsync(ExtractionClientUsageStatus.New, CancellationToken.None));
            Assert.Equal("second", usage.UsageData);

            await repository.MarkExtractionClientUsageAsUploadedAsync(id, at.AddSeconds(1), CancellationToken.None);
            Assert.Single(await repository.GetExtractionsClientUsageWithStatusAsync(ExtractionClientUsageStatus.New, CancellationToken.None));
            await repository.MarkExtractionClientUsageAsUploadedAsync(id, at, CancellationToken.None);
            Assert.Empty(await repository.GetExtractionsClientUsageWithStatusAsync(ExtractionClientUsageStatus.New, CancellationToken.None));
            Assert.Single(await repository.GetExtractionsClientUsageWithStatusAsync(ExtractionClientUsageStatus.Uploaded, CancellationToken.None));
        }
    }
}
