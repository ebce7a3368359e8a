/*
 * Payload generator variant that holds a task producing one string. The constructor stores the
 * task without awaiting it.
 */
using System.Threading.Tasks;

namespace Wellano.Rpc.Payload
{
    internal sealed class PayloadGeneratorMaybeStringAsync : PayloadGenerator
    {
        internal readonly Task<string> GetMaybeStringTask;

        internal PayloadGeneratorMaybeStringAsync(Task<string> getMaybeStringTask)
        {
            GetMaybeStringTask = getMaybeStringTask;
        }
    }
}
