/*
 * Runs an ordered list of materialization steps one after another, threading a details object
 * through them: each step gets the previous step's result inside a fresh context and returns the
 * next one. Execute snapshots the steps, builds the starting details and wraps the whole run in a
 * telemetry operation with start and stop tracking. ExecuteStep times each single step. A progress
 * message is reported before each step, and a completion message is sent from the finally block
 * even when a step throws.
 */
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;
using UiPath.ProcessMining.Core.Services.Telemetry;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Apps.Optimizations;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Materialization;

public class MaterializationService(
    IServiceProvider serviceProvider,
    IMessageReportingService messages,
    ITelemetryService telemetry)
    : IMaterializationService
{
    public async Task<MaterializationDetailsDto> Execute(
        IStepOrderService stepOrderService,
        AppModelDto application,
        DataModelDto dataModel,
        IFieldIdGenerator fieldIdGenerator,
        string dbtSchemaName,
        CancellationToken cancellationToken)
    {
        // Materialized once, so the step list and the Total reported in every message stay the
        // same for the whole run.
        var steps = stepOrderService.Steps.ToArray();

        // Starting point for the chain: an empty dictionary, the current ingestion version set and
        // the data model; each step's returned result replaces it.
        var qmDetailsDto = new MaterializationDetailsDto(
            new Dictionary<string, string>(),
            null!,
            null!,
            null!,
            IngestionVersionSet.CurrentVersion,
            null!,
            dataModel,
            null!);
        // Started before the outer telemetry operation, so the elapsed time passed to TrackQmStop
        // covers the whole run.
        var stopwatch = System.Diagnostics.Stopwatch.StartNew();

        return await telemetry.TrackOperationAsync("Steps", async () =>
        {
            telemetry.TrackQmStart();

            var succeeded = true;
            var count = 0;

            try
            {
                var result = qmDetailsDto;

                foreach (var (mode, type) in steps)
                {
                    // Each step type gets a new instance, with its constructor dependencies
                    // resolved from the service provider.
                    var service =
                        (IMaterializationStepService)ActivatorUtilities.CreateInstance(serviceProvider, type);

                    // Reported before the step runs, so Count is one-based: the first of 4 steps
                    // reports Count 1, Total 4.
                    messages.Report(UserInformation.MaterializationStep, new Dictionary<string, string>
                    {
                        ["Step"] = service.GetStepName(),
                        ["Count"] = (count + 1).ToString(CultureInfo.InvariantCulture),
                        ["Total"] = steps.Length.ToString(CultureInfo.InvariantCulture),
                    });

                    // The previous result goes into a new context, so steps must run in order; the
                    // step is tracked both as a named operation here and by TrackQmStep inside
                    // ExecuteStep.
                    result = await telemetry.TrackOperationAsync(service.GetStepName(), async () =>
                        await ExecuteStep(service, new MaterializationContext(mode, application, result, fieldIdGenerator, dbtSchemaName, dataModel), cancellationToken));

                    // Incremented only after the step returns, so count is the number of finished
                    // steps.
                    count++;
                }

                return result;
            }
            catch
            {
                // Marks the run as failed for TrackQmStop; the exception is rethrown unchanged.
                succeeded = false;
                throw;
            }
            finally
            {
                // If the third of 5 steps throws, this reports Count 2, Total 5; on success Count
                // equals Total.
                messages.Report(UserInformation.MaterializationStepCompleted, new Dictionary<string, string>
                {
                    ["Count"] = count.ToString(CultureInfo.InvariantCulture),
                    ["Total"] = steps.Length.ToString(CultureInfo.InvariantCulture),

                });
                telemetry.TrackQmStop(stopwatch.Elapsed, succeeded);
            }
        });
    }

    private async Task<MaterializationDetailsDto> ExecuteStep(
        IMaterializationStepService step,
        IMaterializationContext context,
        CancellationToken cancellationToken)
    {
        var stopwatch = System.Diagnostics.Stopwatch.StartNew();
        var stepName = step.GetStepName();
        var succeeded = true;

        try
        {
            return await step.Execute(context, cancellationToken);
        }
        catch
        {
            succeeded = false;
            throw;
        }
        finally
        {
            // Runs whether the step returned or threw, recording that step's own elapsed time and
            // outcome under its name.
            telemetry.TrackQmStep(stopwatch.Elapsed, succeeded, stepName);
        }
    }
}
