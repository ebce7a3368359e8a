/*
 * Backfills each ingestion's EditVersion with the highest published version of the app that owns
 * its stage, for stages whose StageType is 1.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations;

/// <inheritdoc />
public partial class FillIngestionEditVersion : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // MAX over no rows yields NULL, so an ingestion whose app has no publish history gets a
        // NULL EditVersion.
        migrationBuilder.Sql(@"
                UPDATE Ingestions 
                SET EditVersion = (
                    SELECT MAX(Version) 
                    FROM ProcessAppPublishHistory p
                    JOIN Stages s ON p.AppId = s.AppId 
                    WHERE s.Id = Ingestions.StageId
                )
                WHERE StageId IN (
                    SELECT Id 
                    FROM Stages 
                    WHERE StageType = 1
                )
            ");
    }

    /// <summary>
    /// Rolling back leaves the backfilled values in place.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
    }
}
