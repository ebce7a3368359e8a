/*
 * Status strings for the DbtApp resource; nameof makes each value equal to its constant name, for
 * example "Ok".
 */
namespace UiPath.ProcessMining.Core.Model.Kubernetes;

public static class DbtAppStatus
{
    public const string Starting = nameof(Starting);
    public const string Ok = nameof(Ok);
    public const string Error = nameof(Error);
    public const string Stopped = nameof(Stopped);
}
