/*
 * Makes Extractions.DestinationConnectionId optional. Rolling back rebuilds its index, fills null
 * destinations from SourceConnectionId, and then makes the column required again.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class ExtractionDestinationNullable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only nullability changes here; the column keeps its uniqueidentifier type.
            migrationBuilder.AlterColumn<Guid>(
                name: "DestinationConnectionId",
                table: "Extractions",
                type: "uniqueidentifier",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index is dropped and recreated under the same name on the same single column
            // before the column is altered.
            migrationBuilder.DropIndex(
                name: "IX_Extractions_DestinationConnectionId",
                table: "Extractions");

            migrationBuilder.CreateIndex(
                name: "IX_Extractions_DestinationConnectionId",
                table: "Extractions",
                column: "DestinationConnectionId");
            
            // This must run before the NOT NULL change below, since any row still holding null
            // would make that change fail. For example, a row with a null destination and source X
            // ends up with destination X.
            migrationBuilder.Sql(@"
                UPDATE Extractions SET DestinationConnectionId = SourceConnectionId
                    WHERE DestinationConnectionId IS NULL
            ", suppressTransaction: false);
            
            // oldNullable true records the nullable state that Up left behind.
            migrationBuilder.AlterColumn<Guid>(
                name: "DestinationConnectionId",
                table: "Extractions",
                type: "uniqueidentifier",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldNullable: true);
        }
    }
}
