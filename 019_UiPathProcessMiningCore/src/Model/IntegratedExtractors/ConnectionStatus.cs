/*
 * Seven connection states; Success is 0, the value of an unset field.
 */
namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

public enum ConnectionStatus
{
    Success,
    Invalid,
    Disabled,
    Pending,
    Valid,
    Error,
    Connected
}
