/*
 * Summarizes a dataset's last successful and failed ingestions with a failure reason, plus
 * precomputed KPIs that each carry a key, a value and optional object, display-name and process
 * identifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Model.Queries;

public sealed class DatasetSummaryDto
{
    public DateTime? LastSuccessfulIngestion { get; init; }
    public DateTime? LastFailedIngestion { get; init; }
    public string FailureReason { get; init; }

    /// <summary>
    /// Rebuilt from Kpis on every read and null when Kpis is null; ToDictionary throws if two KPIs
    /// share a key.
    /// </summary>
    public IReadOnlyDictionary<string, object> PrecomputedValues => Kpis?.ToDictionary(k => k.Key, k => k.Value);

    /// <summary>
    /// Left out of Newtonsoft serialization, so the KPIs appear only as the PrecomputedValues map.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<KpiDto> Kpis { get; init; }
}

public sealed class KpiDto
{
    public string Key { get; init; } = string.Empty;

    public KpiDto()
    {
    }

    public KpiDto(string key, object value)
    {
        Key = key;
        Value = value;
    }

    public KpiDto(string key, object value, string objectName, string displayName, string processId)
    {
        Key = key;
        Value = value;
        ObjectName = objectName;
        DisplayName = displayName;
        ProcessId = processId;
    }

    public string ObjectName { get; init; }
    public object Value { get; init; }
    public string DisplayName { get; init; }
    public string ProcessId { get; init; }
}
