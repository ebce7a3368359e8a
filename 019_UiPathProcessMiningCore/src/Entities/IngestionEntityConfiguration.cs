/*
 * Part of the EF Core configuration for the Ingestion entity, holding the length limits for its
 * failure reason, job id, schema name and version as public constants.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace UiPath.ProcessMining.Core.Entities;

public partial class IngestionEntityConfiguration : IEntityTypeConfiguration<Ingestion>
{
    /// <summary>
    /// Being const, these values are compiled into any caller that reads them, so a change here
    /// needs those callers rebuilt.
    /// </summary>
    public const int MaxIngestionFailureReasonLength = 1023;
    public const int MaxJobIdLength = 128;
    public const int MaxSchemaNameLength = 128;
    public const int MaxVersionLength = 255;
}
