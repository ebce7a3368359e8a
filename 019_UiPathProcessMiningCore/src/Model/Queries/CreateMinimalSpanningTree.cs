/*
 * A Yes or No choice; Yes is 0, so it is the default.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

public enum CreateMinimalSpanningTree
{
    Yes,
    No
}
