/*
 * Payload generator variant that holds a single task, passed by readonly reference and then
 * stored.
 */
using System.Threading.Tasks;

namespace Wellano.Rpc.Payload
{
    internal sealed class PayloadGeneratorTask : PayloadGenerator
    {
        internal readonly Task task;

        internal PayloadGeneratorTask(in Task t)
        {
            task = t;
        }
    }
}
