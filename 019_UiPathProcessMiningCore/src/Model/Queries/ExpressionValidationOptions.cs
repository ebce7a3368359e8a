namespace UiPath.ProcessMining.Core.Model.Queries;

[Flags]
public enum ExpressionValidationOptions
{
    /// <summary>
    /// 0 &lt;&lt; 1 is 0, so None sets no option bits.
    /// </summary>
    None = 0 << 1,
    DisallowNonNumberLikeMetrics = 1 << 0,
    AllowAggregateByOnNonIdFields = 1 << 1,
    AllowAggregateByWithOneToManyRelationToGroupBy = 1 << 2,
    AllowAggregateByInUngroupedContext = 1 << 3,
    AllowAggregateByAllowUnlimitedGroupings = 1 << 4,
    // The names a metric's validation uses (Metric.Validate wraps the metric in an aggregate-by
    // over its group-by fields): that wrapper groups by any fields, in any number, and by none
    // when nothing is grouped; the metric must be number-like; each group keeps one value, so
    // the one-to-many check stays on.
    EnforceAggregation = AllowAggregateByOnNonIdFields | AllowAggregateByAllowUnlimitedGroupings,
    EnforceNumericOperations = DisallowNonNumberLikeMetrics,
    DisallowNodeCombinations = AllowAggregateByInUngroupedContext,
    EnforceScalarResult = None,
}
