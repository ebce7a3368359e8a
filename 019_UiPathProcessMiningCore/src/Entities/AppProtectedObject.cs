/*
 * Maps an app's protected object table for Entity Framework Core, keying rows by app id plus table
 * name, while a unique index allows only one row per app.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace UiPath.ProcessMining.Core.Entities;

public class AppProtectedObject
{
    public AppProtectedObject(AppId appId, string objectTableName)
    {
        AppId = appId;
        ObjectTableName = objectTableName;
        // Starts empty, so rule sets can be added without a null check.
        ConfiguredSetOfRules = new List<ConfiguredSetOfRules>();
    }

    public AppId AppId { get; init; }
    public string ObjectTableName { get; set; }

    public ICollection<ConfiguredSetOfRules> ConfiguredSetOfRules { get; }
}

public class AppProtectedObjectConfiguration : IEntityTypeConfiguration<AppProtectedObject>
{
    public void Configure(EntityTypeBuilder<AppProtectedObject> builder)
    {
        builder.HasKey(e => new { e.AppId, e.ObjectTableName })
            .IsClustered();
        
        builder.HasIndex(e => e.AppId)
            .IsUnique();
        
        builder.Property(x => x.AppId)
            .HasConversion<AppId.EfCoreValueConverter>();
        
        builder.Property(x => x.ObjectTableName)
            .HasDefaultValue(string.Empty)
            .HasMaxLength(256);
    }
}
