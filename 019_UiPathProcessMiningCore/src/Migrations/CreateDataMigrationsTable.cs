/*
 * Creates the DataMigrations table in Up and drops it in Down, as an Entity Framework Core schema
 * migration whose columns match the DataMigration entity in the paired model snapshot.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class CreateDataMigrationsTable : Migration
    {
        /// <summary>
        /// Up and Down both use this constant, so they always create and drop the same table.
        /// </summary>
        public const string DataMigrationsTableName = "DataMigrations";
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The server fills in Created, LastModified and Status, so an insert that gives only
            // MigrationId yields a "Pending" row stamped with the current UTC time.
            migrationBuilder.CreateTable(
                name: DataMigrationsTableName,
                columns: table => new
                {
                    MigrationId = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false),
                    Created = table.Column<DateTime>(type: "datetime2", nullable: false, defaultValueSql: "getutcdate()"),
                    LastModified = table.Column<DateTime>(type: "datetime2", nullable: false, defaultValueSql: "getutcdate()"),
                    Status = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, defaultValue: "Pending", comment: "Migration status, one of: Pending, Running, Failed, Done, Skipped. Last 2 indicate inactive migration.")
                },
                constraints: table =>
                {
                    // Each MigrationId can appear only once, so inserting a duplicate id fails.
                    table.PrimaryKey("PK_DataMigrations", x => x.MigrationId);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also deletes every recorded migration status.
            migrationBuilder.DropTable(
                name: DataMigrationsTableName);
        }
    }
}
