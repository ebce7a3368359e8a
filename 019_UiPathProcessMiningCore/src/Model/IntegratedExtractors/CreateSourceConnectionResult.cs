/*
 * Immutable record wrapping a single ConnectionId as a creation result.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

public record CreateSourceConnectionResult(ConnectionId ConnectionId);
