/*
 * Records for an agent heartbeat exchange: the agent sends its version, connection status, status
 * details and an extraction job, and the reply returns an extraction job with a SasUri.
 */
using System;

using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

public record AgentHeartbeatDto(string Version, ConnectionStatus Status, string StatusDetails, ExtractionJobDto Extraction);

public record AgentHeartbeatResponseDto(ExtractionJobDto Extraction, Uri SasUri);
