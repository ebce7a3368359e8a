/*
 * Holds nullable field identifiers for variation deviations as a positional record; two instances
 * match when all fields match.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record VariationDeviationsDto(
    FieldId? DeviationId, 
    FieldId? VariationId, 
    FieldId? Deviation, 
    FieldId? DeviationType,
    FieldId? DeviationMetadata,
    FieldId? Accepted
);
