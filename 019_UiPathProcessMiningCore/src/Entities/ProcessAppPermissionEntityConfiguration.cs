/*
 * Maps ProcessAppPermission for EF Core by converting AppId and UserId through their own value
 * converters and indexing each column separately.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace UiPath.ProcessMining.Core.Entities;

public class ProcessAppPermissionEntityConfiguration : IEntityTypeConfiguration<ProcessAppPermission>
{
    public void Configure(EntityTypeBuilder<ProcessAppPermission> builder)
    {
        builder.Property(e => e.AppId).HasConversion<AppId.EfCoreValueConverter>();
        builder.Property(e => e.UserId).HasConversion<PrincipalId.EfCoreValueConverter>();
        // With this composite key, each user has at most one permission row per app.
        builder.HasKey(p => new { p.AppId, p.UserId });
        builder.HasIndex(p => p.AppId, "IX_ProcessAppPermissions_AppId");
        builder.HasIndex(p => p.UserId, "IX_ProcessAppPermissions_UserId");
    }
}
