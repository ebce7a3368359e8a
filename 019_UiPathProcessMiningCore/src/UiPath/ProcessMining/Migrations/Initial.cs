using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable
namespace UiPath.ProcessMining.Migrations
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(global::UiPath.ProcessMining.Core.Entities.MetadataDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.MigrationAttribute("20220120155256_Initial")]
    public partial class Initial : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
