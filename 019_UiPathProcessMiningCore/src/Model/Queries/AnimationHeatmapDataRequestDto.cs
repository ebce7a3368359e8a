/*
 * Describes the JSON shape of a heatmap request read with Newtonsoft.Json. The lists default to
 * empty, the end and count fields default to FieldId.Empty, and IsProcessGraph defaults to true.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// A JSON property with no matching member makes deserialization fail.
/// </summary>
[JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
public class AnimationHeatmapDataRequestDto : DataRequestDtoBase
{
    public FieldId? StartTimeField { get; init; }
    public IList<FieldId> GroupBy { get; init; } = new List<FieldId>();
    public IList<DateTime> IntervalSplitPoints { get; init; } = new List<DateTime>();
    public FieldId EndTimeField { get; init; } = FieldId.Empty;
    public FieldId CountField { get; init; } = FieldId.Empty;
    public override bool IsProcessGraph { get; init; } = true;
}
