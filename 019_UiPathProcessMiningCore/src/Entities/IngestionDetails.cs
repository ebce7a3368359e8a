/*
 * Wraps one materialization details DTO in a positional record type.
 */
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Entities;

public record IngestionDetails(MaterializationDetailsDto MaterializationDetails);
