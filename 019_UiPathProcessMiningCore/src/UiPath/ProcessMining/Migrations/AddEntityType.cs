/*
 * Adds a required EntityType column to the Audit table and fills it for existing rows from each
 * row's Category and Entity values; Down removes the column again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace UiPath.ProcessMining.Migrations
{
    /// <inheritdoc />
    public partial class AddEntityType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The empty-string default lets a non-null column be added to a table that already
            // holds rows, before the UPDATE below overwrites it.
            migrationBuilder.AddColumn<string>(
                name: "EntityType",
                table: "Audit",
                type: "nvarchar(255)",
                nullable: false,
                defaultValue: string.Empty);

            // Data and AppLifecycle rows map to App; AccessControl rows check Principals, then
            // Roles, then Tenants for an Id equal to Entity, so the first table that matches wins
            // and no match falls back to App.
            migrationBuilder.Sql("UPDATE Audit SET EntityType = CASE\n" +
                                 "            WHEN Category = 'Data' THEN 'App'\n" +
                                 "            WHEN Category = 'AppLifecycle' THEN 'App'\n" +
                                 "            WHEN Category = 'AccessControl' THEN CASE\n" +
                                 "                WHEN EXISTS (SELECT 1 FROM Principals WHERE Principals.Id = Audit.Entity) THEN 'Principal'\n" +
                                 "                WHEN EXISTS (SELECT 1 FROM Roles WHERE Roles.Id = Audit.Entity) THEN 'Role'\n" +
                                 "                WHEN EXISTS (SELECT 1 FROM Tenants WHERE Tenants.Id = Audit.Entity) THEN 'Tenant'\n" +
                                 "                ELSE 'App'\n" +
                                 "                END\n" +
                                 "            END");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops only the added column, so the backfilled values are lost while the other Audit
            // data stays.
            migrationBuilder.DropColumn(
                name: "EntityType",
                table: "Audit");
        }
    }
}
