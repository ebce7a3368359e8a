/*
 * Records shaped like a dbt sources.yml file: named sources, each with named tables, plus constant
 * relative paths for that file and its backup.
 */
namespace UiPath.ProcessMining.Core.Dto;

public record DbtSourcesDto
{
    public const string DbtSourcesYmlFile = "models/schema/sources.yml";
    public const string DbtSourcesYmlBackupFile = "models/schema/sources.yml.txt";

    public List<DbtSource> Sources { get; set; }
}

public record DbtSourceTable()
{
    public string Name { get; set; }
}

public record DbtSource()
{
    public string Name { get; set; }

    public List<DbtSourceTable> Tables { get; set; }
}
