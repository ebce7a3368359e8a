/*
 * Holds heatmap data as lists of key-to-value dictionaries, grouped under integer keys.
 */
using System.Collections.Generic;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record AnimationHeatmapDataResponseDto(IDictionary<int, List<Dictionary<string, object>>> Heatmap = default);
