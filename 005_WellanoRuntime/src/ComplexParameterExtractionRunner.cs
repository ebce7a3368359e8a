/*
 * Runs a BAPI extraction that writes into a complex-parameter destination and returns an
 * ExtractionHandle for it. The extractor is given SignalDataAvailable as its callback, and that
 * callback first completes DataAvailable. It then waits until SetDestination or SetError settles
 * destinationLoaded. After that it initializes the destination and returns its SetValue and
 * ListMoveNext as the extractor's callbacks. DisposeAsync disposes the destination only if one was
 * loaded.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Wellano.Connections;
using Wellano.Extractors.Bapi;
using Wellano.Extractors.Common;
using System.Threading;
using System.IO;
using Wellano.Persistence.Core;
using Wellano.Logging;
using ERPConnect;

namespace Wellano.Runtime;

public class ComplexParameterExtractionRunner : INeedDestination, IAsyncDisposable
{
    private readonly TaskCompletionSource<bool> dataAvailable = new();
    private readonly TaskCompletionSource<IComplexParameterDestination> destinationLoaded = new();
    private IComplexParameterDestination? destination;
    
    private Task DataAvailable => dataAvailable.Task;
    
    private ComplexParameterExtractionRunner()
    {
    }

    public static async Task<ExtractionHandle<ComplexParameterExtractionRunner>> StartAsync(ValidPath extractionName,
        RunLogger logger,
        BapiExtractor extractor,
        IR3Connection connection,
        Func<Stream, IDestination> buildDestination, 
        CancellationToken cancellationToken)
    {
        var l = logger.WithSource(nameof(ComplexParameterExtractionRunner));
        var runner = new ComplexParameterExtractionRunner();
        try
        {
            var task = await runner.DataAvailable
                .StartAsync(ct => extractor.RunAsync(runner.SignalDataAvailable, l.WithoutSource, ct), l.WithoutSource, cancellationToken);
            return new ExtractionHandle<ComplexParameterExtractionRunner>(runner, task, buildDestination, logger,
                extractionName, extractor, connection, cancellationToken: cancellationToken);
        }
        catch (HandledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            if (ex is OperationCanceledException)
            {
                l.Warn($"Terminating Worker.");
                // quit forcefully
                await logger.HandleCancellationAsync();
                // On cancellation the process exits with the exception's HResult after logging, so
                // the rethrow below is reached only for other errors.
                Environment.Exit(ex.HResult);
            }
            else
            {
                await logger.HandleErrorAsync(ex, $"An error occured when starting the extraction.");
            }

            throw;
        }
    }

    private async Task<BapiExtractionCallbacks> SignalDataAvailable(CancellationToken ct)
    {
        // SetResult throws if the extractor invokes this callback a second time.
        dataAvailable.SetResult(true);
        // Blocks the extractor until SetDestination supplies a destination, or until SetError
        // makes this await throw.
        destination = (IComplexParameterDestination)await destinationLoaded.Task;
        destination.Init();
        return new BapiExtractionCallbacks(destination.SetValue, destination.ListMoveNext);
    }

    /// <summary>
    /// A row count is never available here, so this always reports false with zero.
    /// </summary>
    public bool TryGetRows(out ulong rowsCount)
    {
        rowsCount = 0;
        return false;
    }

    /// <summary>
    /// A destination that is not an IComplexParameterDestination throws to the caller and leaves
    /// destinationLoaded pending; a second successful call throws from SetResult.
    /// </summary>
    public void SetDestination(IDestination d) => 
        destinationLoaded.SetResult(d as IComplexParameterDestination
                                    ?? throw new InvalidOperationException("The selected destination does not support function module extraction handling."));

    /// <summary>
    /// TrySetException does nothing if a destination was already set.
    /// </summary>
    public void SetError(Exception exception) => destinationLoaded.TrySetException(exception);

    public ValueTask DisposeAsync()
    {
        destination?.Dispose();
        return ValueTask.CompletedTask;
    }
}
