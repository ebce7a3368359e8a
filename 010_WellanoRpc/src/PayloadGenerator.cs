
namespace Wellano.Rpc;

/// <summary>
/// This class generates payloads in RPC format.
/// </summary>
abstract internal class PayloadGenerator
{
    /// <summary>
    /// Only derived generators can be constructed.
    /// </summary>
    protected PayloadGenerator() { }
}
