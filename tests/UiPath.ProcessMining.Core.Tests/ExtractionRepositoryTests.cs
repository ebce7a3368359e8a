/*
 * Runs the extraction repository on an in-memory EF Core database to show how repeated status
 * updates build up the failure reason text.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Repositories.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Tests;

public class ExtractionRepositoryTests
{
    [Fact]
    public async Task Failure_reasons_accumulate_once_per_retry_and_a_non_retryable_error_is_always_kept()
    {
        // A fresh database name per run keeps this test's rows apart from any other context that
        // uses the in-memory provider.
        await using var db = new MetadataDbContext(new DbContextOptionsBuilder<MetadataDbContext>().UseInMemoryDatabase(Guid.NewGuid().ToString()).Options,
            new MetadataDbContextSchemaNameService(), Options.Create(new TelemetrySettings()), NullLogger<MetadataDbContext>.Instance);
        var id = ExtractionId.New();
        db.Extractions.Add(new Extraction { Id = id, Tenant = TenantId.New(), StageId = StageId.New(), SourceConnectionId = ConnectionId.New() });
        await db.SaveChangesAsync();
        // Only the context is used by these calls, so the other two dependencies are passed as
        // null.
        var repository = new ExtractionRepository(db, null!, null!);

        await repository.UpdateStatusAsync(id, ExtractionStatus.RetryableError, "timeout", 1, CancellationToken.None);
        // The second identical retryable update for retry 1 adds nothing. The non-retryable one is
        // appended after " | " even though its retry number is the same, which gives the two-entry
        // text asserted below.
        await repository.UpdateStatusAsync(id, ExtractionStatus.RetryableError, "timeout", 1, CancellationToken.None);
        await repository.UpdateStatusAsync(id, ExtractionStatus.NonRetryableError, "denied", 1, CancellationToken.None);

        var extraction = await repository.GetByIdAsync(id, CancellationToken.None);
        Assert.Equal(ExtractionStatus.NonRetryableError, extraction!.Status);
        Assert.Equal("Retry number 1: timeout | Retry number 1: denied", extraction.FailureReason);
    }
}
