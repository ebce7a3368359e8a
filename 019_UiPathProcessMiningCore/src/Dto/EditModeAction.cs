/*
 * Two actions, Start with value 0 and Stop with value 1.
 */
namespace UiPath.ProcessMining.Core.Dto
{
    public enum EditModeAction
    {
        Start,
        Stop
    }
}
