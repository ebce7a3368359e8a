/*
 * Pairs an ingestion identifier with a process app edit, compared by value.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Repositories.ProcessAppEdits;

public record IngestionWithAppEdit(IngestionId IngestionId, ProcessAppEdit ProcessAppEdit);
