/*
 * Holds a dbt project's name and its model and seed paths, each defaulting to empty.
 */
namespace UiPath.ProcessMining.Core.Common.Dto;

public record DbtProjectYamlDto
{
    public const string DbtProjectYmlFile = "dbt_project.yml";

    public List<string> ModelPaths { get; set; } = [];

    public List<string> SeedPaths { get; set; } = [];

    public string Name { get; set; } = string.Empty;
}
