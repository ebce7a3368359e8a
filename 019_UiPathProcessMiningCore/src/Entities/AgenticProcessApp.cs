/*
 * Marks an agentic process app as created by Maestro.
 */
namespace UiPath.ProcessMining.Core.Entities;

public class AgenticProcessApp : ProcessApp
{
    public override CreatedByService CreatedByService { get; set; } = CreatedByService.Maestro;
}   
