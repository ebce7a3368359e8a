/*
 * Immutable record holding a job's numeric Id, Guid Key and State text, with value-based equality.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.OrchestratorApi;

public record ServerlessJobResponseDto(long Id, Guid Key, string State);
