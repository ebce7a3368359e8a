using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Common.VersionHistory;
using Wellano.Licensing;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Extensions;
using Wellano.Persistence.Infos;
using Wellano.Persistence.Infos.Transfer;
using Wellano.Persistence.Stores;
using Wellano.UsageData.Upload;

namespace Wellano.UsageData;

/// <summary>
/// The main class instance of the usage data worker.
/// </summary>
/// <typeparam name="TTime">The time provider used when storing the usage data.</typeparam>
/// <param name="logger">The logger used for status and error messages.</param>
/// <param name="usageStore">The usage data storage path.</param>
/// <param name="usageMetadataStore">The usage metadata storage path.</param>
/// <param name="uploadStrategy">The usage data upload function.</param>
/// <param name="provider">The data provider that is used to collect usage data.</param>
public sealed class UsageDataWorker<TTime>(
    LogWithSource logger, 
    INamedStore<ValidLogPath, UsageStorageObject> usageStore, 
    IUsageMetadataStore usageMetadataStore,
    IUsageUploadStrategy uploadStrategy,
    ICollectionEnvironment provider) : IDisposable
    where TTime : IUsageTimeProvider
{
    /// <summary>
    /// Starts the usage data service.
    /// </summary>
    /// <param name="stdin">The source of commands.</param>
    /// <param name="stdout">The stdout to put our status  messages.</param>
    /// <param name="usageSettingsPath">The usage data settings.</param>
    /// <returns>Gets a task that finishes, when the token is triggered.</returns>
    public async Task RunAsync(Stream stdin, Stream stdout, string usageSettingsPath)
    {
        var cts = new CancellationTokenSource();
        var metadata = new UsageSystemMetadata();
        
        try
        {
            // Loads into the existing instance; on failure a fresh default replaces it so a partly
            // filled object is not used.
            await usageMetadataStore.GetOrCreateAsync(metadata, cts.Token);
        }
        catch (Exception)
        {
            logger.Warn($"Could not load usage metadata. Switching to default!");
            metadata = new UsageSystemMetadata();
        }
        
        // Set only when missing, so a loaded value is kept.
        metadata.LastUpdate ??= DateTime.UtcNow;
        
        // Metadata is persisted before the ready byte is written, so the parent only sees
        // readiness after a stored metadata state exists.
        await usageMetadataStore.StoreAsync(metadata, cts.Token);
        
        // Byte 6 tells the parent process that startup has finished.
        stdout.WriteByte(6);

        var comms = ReadComms(stdin, cts);
        var task = RunAsync(usageSettingsPath, metadata, cts.Token);
        
        // Whichever of the two tasks finishes first ends this method. Awaiting a task that has
        // already completed rethrows its exception, such as StdinClosedException. The other task
        // is not awaited.
        await Task.WhenAny(comms, task);
        
        if (comms.IsCompleted)
            await comms;
        
        if (task.IsCompleted)
            await task;
    }
    
    /// <summary>
    /// Runs in the background and checks whether data has to be uploaded.
    /// </summary>
    /// <param name="stdin">The stdin used to read commands.</param>
    /// <param name="cts">The token for canceling the background task.</param>
    /// <returns>Returns a task that finishes when the processing has been canceled.</returns>
    private Task ReadComms(Stream stdin, CancellationTokenSource cts) => Task.Run(() =>
    {
        byte[] buffer;
        
        do
        {
            buffer = new byte[1];
            
            // A read of zero bytes means stdin reached end of stream; throwing ends ReadComms with
            // a fault that RunAsync rethrows.
            if (stdin.Read(buffer) == 0)
                throw new StdinClosedException();
        }
        while (buffer[0] != 24);

        // This is the only place the shared token source is canceled, which stops the collection
        // loop.
        cts.Cancel();
    }, CancellationToken.None);

    /// <summary>
    /// Run a loop in the task to collect usage information.
    /// </summary>
    /// <param name="usageSettingsPath">The usage data settings path.</param>
    /// <param name="metadata">The metadata to collect usage data.</param>
    /// <param name="cancellationToken">The optional token for cancellation.</param>
    private async Task RunAsync(
        string usageSettingsPath,        
        UsageSystemMetadata metadata,        
        CancellationToken cancellationToken)
    {
        // Cancellation is checked only between rounds; a round already running sees the token only
        // through the calls that receive it.
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                await CollectInternalAsync(
                    usageSettingsPath, 
                    metadata, 
                    cancellationToken);
            }
            catch (Exception e)
            {
                // Any failure in a round is logged and the loop continues, so one bad round never
                // stops the worker.
                logger.Err(e);
            }

            // Rounds are a day apart, so a failed upload is retried the next day; the stop byte
            // cancels the token and ends the wait at once.
            await Task.Delay(TimeSpan.FromDays(1), cancellationToken).ConfigureAwait(ConfigureAwaitOptions.SuppressThrowing);
        }
    }
    
    /// <summary>
    /// Excutes the internal task to collect and process data.
    /// </summary>
    /// <param name="usageSettingsPath">The usage data settings path.</param>
    /// <param name="metadata">The usage system metadata.</param>
    /// <param name="cancellationToken">The token for cancellation.</param>
    /// <returns>Returns a task for collection and processing data.</returns>
    public async Task CollectInternalAsync(
        string usageSettingsPath,        
        UsageSystemMetadata metadata,        
        CancellationToken cancellationToken)
    {
        var usageDataSettings = await UsageDataSettings.LoadAsync(
            logger,
            usageSettingsPath, 
            cancellationToken);
        
        // Without settings the round is skipped entirely: no retry, collection, upload or cleanup
        // happens.
        if (usageDataSettings == null)
        {
            logger.Warn($"No usage data settings could be loaded from '{usageSettingsPath}'.");
            return;
        }
        
        await ExecuteCollectionProcessAsync(usageDataSettings, metadata, cancellationToken);
    }
    
    /// <summary>
    /// Executes the collection process including the collection, the upload and the cleanup.
    /// Additionaly handles the upload of files, that encountered upload issues.
    /// </summary>
    /// <param name="usageDataSettings">The usage data settings to use for collection and upload.</param>
    /// <param name="metadata">The usage metadata that stores the errors.</param>
    /// <param name="cancellationToken">The optional cancellation token to cancel the process.</param>
    /// <exception cref="InvalidOperationException">Throws an exception if the product version could not be found.</exception>
    public async Task ExecuteCollectionProcessAsync(
        UsageDataSettings usageDataSettings,
        UsageSystemMetadata metadata,
        CancellationToken cancellationToken)
    {
        // This time is used as the snapshot timestamp and for run statistics.
        var now = TTime.Now();
        var cleanupStamp = usageDataSettings.CleanupTimeSpan;
        ProductLicense license = await provider.CollectProductLicenseAsync(cancellationToken);

        // ToListAsync drains every retry before the list is cleared on the next lines, so the
        // enumeration never runs over a list that is changing. Retries run before the new snapshot
        // is collected, so a snapshot that fails in this round is first retried in the next round.
        var failedRetries = await RetryUploadAsync(
                           license,
                           usageDataSettings,
                           metadata,
                           cancellationToken)
            .ToListAsync();

        // The retry list is replaced by only the paths that failed again. When upload is disabled,
        // RetryUploadAsync yields nothing, so the list is emptied.
        metadata.FilesForUploadRetry.Clear();
        metadata.FilesForUploadRetry.AddRange(failedRetries);
       
        var collectedRes = await CollectAsync(
            usageDataSettings, 
            metadata,
            now,
            cancellationToken);

        // The next round lists the runs stamped from this round's time on, so the runs reported in
        // this round are not reported again.
        metadata.LastUpdate = now;
        
        ValidLogPath? error = null;

        if (collectedRes is { } resource)
        {
            error = await PerformUploadAsync(license, usageDataSettings, resource, cancellationToken);
    
            // A path is recorded only when upload was enabled and failed; with upload disabled,
            // nothing is queued.
            if (error != null)
                metadata.FilesForUploadRetry.Add(error);
        }

        await usageMetadataStore.StoreAsync(metadata, cancellationToken);

        await CleanupAsync(cleanupStamp, cancellationToken);
    }

    /// <summary>
    /// Performs the upload of the resource and on failure return the resource path.
    /// </summary>
    /// <param name="license">The current product license.</param>
    /// <param name="usageDataSettings">The usage data settings to check whether upload is enabled..</param>
    /// <param name="resource">The resource of which the data is uploaded.</param>
    /// <param name="cancellationToken">The original cancellation token.</param>
    /// <returns>Returns a valid log path in case the upload failed.</returns>
    public async Task<ValidLogPath?> PerformUploadAsync(
        ProductLicense license,
        UsageDataSettings usageDataSettings,
        Resource<ValidLogPath, UsageStorageObject> resource, 
        CancellationToken cancellationToken)
    {
        // TryUploadAsync returns false both when upload is disabled and when it fails. The second
        // check makes sure only a real failure with upload enabled returns a path for retry.
        if(await TryUploadAsync(
               license, 
               resource.Content.Version, 
               resource.Content.Into(), 
               usageDataSettings, 
               cancellationToken) is false 
           && usageDataSettings.UploadUsageData)
            return resource.Identifier;

        return null;
    }
    
    /// <summary>
    /// Clean all files that are older then the cleanup stamp.
    /// </summary>
    /// <param name="cleanupStamp">The time span for cleanup.</param>
    /// <param name="cancellationToken">The token for cancellation.</param>
    public async Task CleanupAsync(
        TimeSpan cleanupStamp, 
        CancellationToken cancellationToken)
    {
        // Cleanup measures age against DateTime.UtcNow, not TTime.Now().
        var now = DateTime.UtcNow;
        
        // Stored names are nested (name, version, timestamp), so they are listed recursively.
        foreach (var item in usageStore.ListNamesRecursive())
        {
            // The age comes from the timestamp carried in the stored name, the one CollectAsync
            // writes from utcNow.
            var timestamp = item.GetUtcDateTime();
            var delta = now - timestamp;
            
            // A snapshot is kept only while its age is below the span; equal or older is deleted.
            // With a 30-day span, a snapshot that is 30 days old or older is removed.
            if(delta < cleanupStamp)
                continue;
            
            await usageStore.DeleteAsync(item, cancellationToken);
        }
    }

    /// <summary>
    /// Collect runtime information about all unfinished runs and store them.
    /// </summary>
    /// <param name="settings">The usage data settings.</param>
    /// <param name="metadata">The usage system metadata.</param>
    /// <param name="utcNow">The current time</param>
    /// <param name="cancellationToken">A cancellation token.</param>
    /// <returns>Returns a task, that represents an async operation.</returns>
    public async Task<Resource<ValidLogPath, UsageStorageObject>?> CollectAsync(
        UsageDataSettings settings, 
        UsageSystemMetadata metadata, 
        DateTime utcNow,
        CancellationToken cancellationToken)
    {
        var usageObject = await CollectDataAsync(utcNow, metadata, settings, cancellationToken);
        
        // The name encodes the collection time and version; CleanupAsync later reads that time
        // back to decide deletion.
        var path = ValidLogPath.WithUtcTimestampAndVersion(
            ApplicationExtensions.Name,
            utcNow,
            usageObject.Version);
        
        await usageStore.PutAsync(path, FileMode.Create, usageObject, cancellationToken);
        
        return new Resource<ValidLogPath, UsageStorageObject>(
            path, 
            usageObject);
    }

    /// <summary>
    /// Try to upload the directly referenced valid log path, check its success, remove on success.
    /// Otherwise return the error.
    /// </summary>
    /// <param name="validPath">The valid path of the file that shall be uploaded.</param>
    /// <param name="license">The product license.</param>
    /// <param name="usageSettings">The upload usage settings.</param>
    /// <param name="cancellationToken">The cancellation token for the operation</param>
    /// <returns>Returns a task that represents the async operation.</returns>
    private async Task<ValidLogPath?> RetrySingleUploadAsync(
        ValidLogPath validPath, 
        ProductLicense license,         
        UsageDataSettings usageSettings,
        CancellationToken cancellationToken)
    {
        try
        {
            var resource = new UsageStorageObject();
            
            await usageStore.GetAsync(validPath, resource, cancellationToken);
            
            bool success = await TryUploadAsync(
                license, 
                resource.Version, 
                resource.Into(), 
                usageSettings,
                cancellationToken);
            
            logger.Inform(success 
                ? (FormattableString)$"Successfully uploaded {validPath.ToStringPath()}. Removing it from retry list!" 
                : $"Failed to upload {validPath.ToStringPath()}.");

            // Null on success means the path is dropped from the retry list.
            return success ? null : validPath;
        }
        catch (Exception e)
        {
            logger.Err(e);
            // A path that throws while loading or uploading also returns null, so it leaves the
            // retry list for good instead of failing on every round.
            return null;
        }
    }

    /// <summary>
    /// Try to upload data again that could not be uploaded yesterday.
    /// </summary>
    /// <param name="license">The product license.</param>
    /// <param name="usageSettings">The upload usage settings.</param>
    /// <param name="metadata">The usage metadata to process.</param>
    /// <param name="cancellationToken">The cancellation token to cancel the process.</param>
    public async IAsyncEnumerable<ValidLogPath> RetryUploadAsync(
        ProductLicense license,
        UsageDataSettings usageSettings, 
        UsageSystemMetadata metadata,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        if (usageSettings.UploadUsageData is false)
        {
            logger.Inform($"Upload usage data is not enabled.");
            yield break;
        }
        
        foreach (var validPath in metadata.FilesForUploadRetry)
        {
            var result = await RetrySingleUploadAsync(validPath, license, usageSettings, cancellationToken);
            
            if(result is not null)
                yield return result;
        }
    }

    /// <summary>
    /// Try to upload data with given product license, product version and usage data.
    /// Checks whether upload is enabled to determin the return value correctly.
    /// </summary>
    /// <param name="license">The product license.</param>
    /// <param name="productVersion">The product version the data belongs to.</param>
    /// <param name="payload">The usage data to upload.</param>
    /// <param name="usageSettings">The upload usage settings.</param>
    /// <param name="cancellationToken">The cancellation token for the operation.</param>
    /// <returns>Returns whether upload is enabled and the upload succeeded.</returns>
    private async Task<bool> TryUploadAsync(
        ProductLicense license,
        VersionNumber productVersion,
        UsageUploadObject payload,
        UsageDataSettings usageSettings,
        CancellationToken cancellationToken)
    {
        var success = usageSettings.UploadUsageData;
        
        if (success)
            success = await uploadStrategy.TryUploadAsync(license, productVersion, payload, cancellationToken);
        
        return success;
    }

    /// <summary>
    /// Collects the data according to the settings.
    /// </summary>
    /// <param name="createdAt">The current time objet.</param>
    /// <param name="metadata">The metadata with correct parsers.</param>
    /// <param name="settings">The settings instance.</param>
    /// <param name="cancellationToken">The cancellation token for cancellation.</param>
    /// <returns>Returns a task of an transfer object.</returns>
    private async Task<UsageStorageObject> CollectDataAsync(
        DateTime createdAt, 
        UsageSystemMetadata metadata, 
        UsageDataSettings settings,
        CancellationToken cancellationToken)
    {
        logger.Inform($"Loading product version.");
        
        // A missing version stops collection before any statistics are gathered or stored.
        var version = await provider.CollectCurrentVersionAsync(cancellationToken) 
                      ?? throw new InvalidOperationException("No product version found.");
        
        logger.Inform($"Collecting statistics about the current environment.");

        GeneralUsageStatistics environmentStatistics = 
            await provider.CollectEnvironmentStatisticsAsync(settings, cancellationToken);
        
        logger.Inform($"Collecting all extraction runs.");
        
        var collectionStatistics = 
            await provider.CollectRunStatisticsAsync(
                metadata, 
                createdAt, 
                cancellationToken)
                .ToListAsync();

        // The stored object takes its version from this second call.
        var productVersion = await provider.CollectCurrentVersionAsync(cancellationToken);
        
        var timestamp = createdAt;
        
        var usageObject = new UsageStorageObject(
            timestamp, 
            productVersion,
            environmentStatistics,
            collectionStatistics);
        
        return usageObject;
    }

    /// <summary>
    /// Disposing the worker disposes the upload strategy it was given.
    /// </summary>
    public void Dispose() => uploadStrategy.Dispose();
}
