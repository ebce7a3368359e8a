/*
 * Pairs a table graph and an ingestion version set in one record.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public record FilterCroppingReplaceContext(TableGraph TableGraph, IngestionVersionSet IngestionVersion);
