/*
 * Names the kinds of percentile rank argument; Constant is the only kind.
 */
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public enum PercentileRankArgumentKind
    {
        [EnumMember(Value = "Constant")]
        Constant,
    }
