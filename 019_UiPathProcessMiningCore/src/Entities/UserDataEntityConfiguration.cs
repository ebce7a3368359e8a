/*
 * Maps per-principal user data rows, keyed by principal and app, whose values are free-form JSON.
 * Deleting an app deletes its rows, and JSON values go to the database as compact text and come
 * back as parsed tokens.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UiPath.ProcessMining.Core.Entities;

public class UserDataEntityConfiguration : IEntityTypeConfiguration<UserDataEntry>
{
    public void Configure(EntityTypeBuilder<UserDataEntry> builder)
    {
        // The composite key stops a principal from holding two values under the same app key; the
        // key is not clustered.
        builder.HasKey(e => new { e.PrincipalId, e.Key }).IsClustered(false);

        builder
            .Property(e => e.PrincipalId)
            .HasConversion<PrincipalId.EfCoreValueConverter>()
            .HasComment("Identifier of the Principal owning the value");

        // Key holds an AppId, so it shares the AppId converter, which lets it serve as the foreign
        // key to the app below.
        builder
            .Property(e => e.Key)
            .HasConversion<AppId.EfCoreValueConverter>()
            .HasComment("Key (representing the AppId) used to retrieve the value");

        // Cascade delete removes every user data row of an app together with that app.
        builder.HasOne(u => u.App)
            .WithMany(a => a.UserDataEntries)
            .HasForeignKey(u => u.Key)
            .OnDelete(DeleteBehavior.Cascade);

        builder
            .Property(e => e.Value)
            .HasComment("Any valid JSON")
            .HasColumnType("NVARCHAR(MAX)")
            .HasConversion(
                json => json.ToString(Formatting.None),
                str => JToken.Parse(str))
            .Metadata.SetValueComparer(new ValueComparer<JToken>(
                (a, b) => a == null ? b == null : a.Equals(b),
                x => x.GetHashCode(),
                x => JToken.Parse(x.ToString(Formatting.None))
            ));
    }
}
