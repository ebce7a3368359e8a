using UiPath.ProcessMining.Core.Services.Query.Services.Automation;

namespace UiPath.ProcessMining.Core.Common.Dto
{
    /// <summary>
    /// The records below form a chain: AutomationDataConfigFileDto, then AutomationDataConfigDto,
    /// then AutomationDataConfigResponseDto. Each one adds fields to the one before it.
    /// </summary>
    public static class AutomationDataConfigDtoExtensions
    {
        /// <summary>
        /// Creates an Automation Data Configuration response model by converting a (internal) Automation Data Configuration DTO.
        /// </summary>
        /// <param name="dto">The Automation Data Configuration DTO. Must not be <see langword="null"/>.</param>
        /// <returns>An Automation Data Configuration response model containing a converted version of <paramref name="dto"/>.</returns>
        public static AutomationDataConfigResponseDto ToResponseDto(this AutomationDataConfigDto dto)
        {
            // Only the table list and the two date filters are copied. AllAutomationTables is not
            // set here, so its initializer builds a new AutomationDataLoadQueries on every
            // conversion. A null dto throws NullReferenceException on the first property read.
            return new AutomationDataConfigResponseDto
            {
                AutomationTables = dto.AutomationTables,
                StartDateFilter = dto.StartDateFilter,
                EndDateFilter = dto.EndDateFilter
            };
        }
    }

    /// <summary>
    /// Contains the saved Automation Data Configuration that is ingested from a file during the data pipeline process.
    /// </summary>
    public record AutomationDataConfigFileDto
    {
        /// <summary>
        /// The names of the tables that should be loaded into the app.
        /// </summary>
        public IEnumerable<string> AutomationTables { get; init; } = Array.Empty<string>();
    }

    /// <summary>
    /// Contains the default values of the saved Automation Data Configuration, with an additional date filter option.
    /// </summary>
    public record AutomationDataConfigDto : AutomationDataConfigFileDto
    {
        /// <summary>
        /// Optional value for date range filter (from), for loading that default table.
        /// </summary>
        public DateTime? StartDateFilter { get; init; }

        /// <summary>
        /// Optional value for date range filter (to), for loading that default table.
        /// </summary>
        public DateTime? EndDateFilter { get; init; }
    }

    /// <summary>
    /// Contains the Automation Data Configuration for the data ingestion, as well as all possible Automation tables.
    /// </summary>
    public record AutomationDataConfigResponseDto : AutomationDataConfigDto
    {
        /// <summary>
        /// All the possible automation table names.
        /// </summary>
        public IEnumerable<string> AllAutomationTables { get; init; } = new AutomationDataLoadQueries().AllTables;
    }
}
