/*
 * Adds a nullable Metadata column to ProcessAppVersions and fills it from
 * ProcessAppVersionMetadata, which holds one row per property name and value for each version. The
 * property rows are merged into a single JSON object per version. Up must add the column before
 * the SQL runs, because the UPDATE writes into it. Neither direction changes the source metadata
 * rows.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class RefactorProcessAppVersionMetadata : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable because versions with no metadata rows get no join match in the UPDATE and
            // keep NULL.
            migrationBuilder.AddColumn<string>(
                name: "Metadata",
                table: "ProcessAppVersions",
                type: "nvarchar(max)",
                maxLength: 4096,
                nullable: true,
                comment: "Metadata as a JSON string");

            // PIVOT keeps only the five listed names, and MAX picks one value if a name repeats.
            // 'True'/'False' become a BIT so the JSON shows a boolean, and any other text becomes
            // NULL, which FOR JSON omits. For example, name='A' and process_dashboards='True' give
            // {"name":"A","process_dashboards":true}.
            migrationBuilder.Sql(@"
            WITH MetadataPivot AS (
                SELECT [Tenant],
                    [AppTypeKey],
                    [PublishTime],
                    [name],
                    [description],
                    [process],
                    CAST((CASE [process_dashboards] WHEN 'True' THEN 1 WHEN 'False' THEN 0 ELSE NULL END) AS BIT) AS [process_dashboards],
                    [source_system]
                FROM (
                    SELECT [Tenant], [AppTypeKey], [PublishTime], [PropertyName], [PropertyValue]
                    FROM [dbo].[ProcessAppVersionMetadata]
                ) AS SourceTable
                PIVOT
                (
                    MAX([PropertyValue])
                FOR [PropertyName] IN ([name], [description], [process], [process_dashboards], [source_system])
                ) AS PivotTable
            ), MetadataJson AS (
                SELECT m.[Tenant], m.[AppTypeKey], m.[PublishTime], (
                    SELECT [name], [description], [process], [process_dashboards], [source_system]
                    FROM [MetadataPivot] p
                        WHERE p.[Tenant] = m.[Tenant] AND p.[AppTypeKey] = m.[AppTypeKey] AND m.[PublishTime] = p.[PublishTime]
                    FOR JSON PATH, WITHOUT_ARRAY_WRAPPER
                ) AS [metadata]
                FROM [dbo].[ProcessAppVersionMetadata] m
                GROUP BY m.[Tenant], m.[AppTypeKey], m.[PublishTime]
            )
            UPDATE [dbo].[ProcessAppVersions]
                SET [Metadata] = j.[metadata]
            FROM [MetadataJson] j
                INNER JOIN [dbo].[ProcessAppVersions] v
                ON v.[Tenant] = j.[Tenant] AND v.[AppTypeKey] = j.[AppTypeKey] AND v.[PublishTime] = j.[PublishTime]");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards the JSON, but the source property rows remain.
            migrationBuilder.DropColumn(
                name: "Metadata",
                table: "ProcessAppVersions");
        }
    }
}
