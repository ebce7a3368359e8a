/*
 * Exposes the monitoring statistics store to the runtime environment.
 */
using Wellano.Persistence.Monitoring;

namespace Wellano.Runtime.Core;

public interface IStatisticsProvider
{
    IStatisticsStore Statistics();
}
