/*
 * Exposes the log to the runtime environment.
 */
using Wellano.Logging;

namespace Wellano.Runtime.Core;

public interface ILogProvider
{
    ILog Log();
}
