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
    EnforceAggregation = 1 << 5,
    EnforceNumericOperations = 1 << 6,
    DisallowNodeCombinations = 1 << 7,
    EnforceScalarResult = 1 << 8,
}
