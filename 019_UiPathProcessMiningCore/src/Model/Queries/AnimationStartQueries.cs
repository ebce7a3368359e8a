/*
 * Defines the records for starting an animation. The DTO carries a seed, a length in seconds and
 * optional filters. FromDto copies both numbers and turns the filters into a FilterSpec for the
 * given app model.
 */
using System;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record AnimationStartRequest(
    int Seed,
    int AnimationSeconds,
    FilterSpec Filters)
{
    public static AnimationStartRequest FromDto(AnimationStartRequestDto dto, AppModel appModel)
    {
        // Null filters are replaced with a new empty FilterSpecDto before conversion.
        return new AnimationStartRequest(
            dto.Seed,
            dto.AnimationSeconds,
            FilterSpec.FromDto(dto.Filters ?? new FilterSpecDto(), appModel)
        );
    }
}

public record AnimationStartRequestDto(
    int Seed,
    int AnimationSeconds,
    FilterSpecDto? Filters = null);

public record AnimationStartResponse(
    int Seed,
    float Percentage,
    DateTime? MinimumTimestamp,
    DateTime? MaximumTimestamp,
    long NumberOfCases);
