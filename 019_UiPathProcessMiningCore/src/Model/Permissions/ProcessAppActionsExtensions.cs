/*
 * Combines every defined ProcessAppActions value with bitwise OR into one flag set.
 */
namespace UiPath.ProcessMining.Core.Model.Permissions;

public static class ProcessAppActionsExtensions
{
    public static ProcessAppActions All => Enum.GetValues<ProcessAppActions>().Aggregate((x, y) => x | y);
}
