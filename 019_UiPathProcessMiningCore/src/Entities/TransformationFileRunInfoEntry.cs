/*
 * Maps a record of when a transformation file was last built for an app to the
 * "TransformationFileRunInfo" table. The app id and file path together form the clustered key, so
 * each app holds at most one row per path.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace UiPath.ProcessMining.Core.Entities;

public class TransformationFileRunInfoEntry
{
    public TransformationFileRunInfoEntry(AppId appId, string fullPath, DateTime lastBuildTimestamp)
    {
        AppId = appId;
        FullPath = fullPath;
        LastBuildTimestamp = lastBuildTimestamp;
    }

    public AppId AppId { get; set; }

    public string FullPath { get; set; }

    public DateTime LastBuildTimestamp { get; set; }
}

public class TransformationFileRunInfoEntityConfiguration : IEntityTypeConfiguration<TransformationFileRunInfoEntry>
{
    public void Configure(EntityTypeBuilder<TransformationFileRunInfoEntry> builder)
    {
        builder.ToTable("TransformationFileRunInfo");

        builder.HasKey(entry => new { entry.AppId, entry.FullPath }).IsClustered();

        builder
            .Property(e => e.AppId)
            .HasConversion<AppId.EfCoreValueConverter>()
            .HasComment("Identifier of the corresponding app");
    }
}
