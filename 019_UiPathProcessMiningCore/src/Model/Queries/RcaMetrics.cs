/*
 * Three Rca metrics, Total, Selected and Percentage, numbered 0 to 2.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

public enum RcaMetrics
{
    Total,
    Selected,
    Percentage
}
