/*
 * Handles one ChartExportEvent asynchronously and reports its outcome as a MessageResult.
 */
using UiPath.ProcessMining.Core.Events;
using UiPath.ProcessMining.Messaging.Contracts;

namespace UiPath.ProcessMining.Core.Interfaces;

public interface IExportChartEvent
{
    Task<MessageResult> Export(ChartExportEvent message, CancellationToken cancellationToken);
}
