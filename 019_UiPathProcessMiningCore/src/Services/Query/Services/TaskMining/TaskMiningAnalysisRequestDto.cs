using System;
using System.Collections.Generic;

using JetBrains.Annotations;

namespace UiPath.ProcessMining.Core.Services.Query.Services.TaskMining;

/// <inheritdoc cref="UiPath.ProcessMining.Core.Models.TaskMiningEvents.TaskMiningAnalysisRequest"/>
[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
public record TaskMiningAnalysisRequestDto(
    IEnumerable<Guid> ProcessMiningAnalysisIds);
