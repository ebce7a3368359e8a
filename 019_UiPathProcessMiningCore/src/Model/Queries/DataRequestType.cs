/*
 * Request kinds Rca, Details and Aggregate, numbered 0 through 2.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

public enum DataRequestType
{
    Rca,
    Details,
    Aggregate
}
