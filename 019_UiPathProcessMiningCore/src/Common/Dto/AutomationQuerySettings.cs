/*
 * Holds query arguments and optional start and end dates; the parameterless constructor leaves
 * Arguments empty and both dates null.
 */
namespace UiPath.ProcessMining.Core.Common.Dto;

public record AutomationQuerySettings
{
    public AutomationQuerySettings()
    {
    }

    public AutomationQuerySettings(IEnumerable<string> arguments, DateTime? startDate, DateTime? endDate)
    {
        Arguments = arguments;
        StartDate = startDate;
        EndDate = endDate;
    }

    public IEnumerable<string> Arguments { get; set; } = [];

    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
}
