/*
 * Exposes chart export as a Temporal activity registered under the name ExportActivity, handing
 * the event and the activity's cancellation token to the exporter.
 */
using UiPath.ProcessMining.Core.Events;
using UiPath.ProcessMining.Core.Interfaces;

namespace UiPath.ProcessMining.Core.Activities;

using Temporalio.Activities;
using System.Threading.Tasks;

public class ExportActivities(IExportChartEvent exportChartEvent)
{
    [Activity("ExportActivity")]
    public async Task ExportActivity(ChartExportEvent message)
    {
        await exportChartEvent.Export(message, ActivityExecutionContext.Current.CancellationToken);
    }
}
