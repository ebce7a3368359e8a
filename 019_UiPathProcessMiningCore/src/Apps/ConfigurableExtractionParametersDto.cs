/*
 * Groups a connection id, extraction settings and two name-keyed maps of extraction tables, the
 * main set and an additional set, into one init-only record.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Apps;

public record ConfigurableExtractionParametersDto
{
    public IntegrationServiceConnectionId ConnectionId { get; init; }
    public ExtractionSettingsDto ExtractionSettings { get; init; }
    public Dictionary<string, ExtractionTable> ExtractionTables { get; init; }
    public Dictionary<string, ExtractionTable> ExtractionAdditionalTables { get; init; }
}
