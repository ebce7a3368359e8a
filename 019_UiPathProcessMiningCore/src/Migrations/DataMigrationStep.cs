/*
 * Runs a data migration as a Kubernetes job from inside an Entity Framework migration, tracking it
 * in the DataMigrations table. A subclass supplies the name, image tag and cloud-only flag and
 * calls RunMigration, which checks the tracking row, records Skipped or Pending, copies a template
 * job in the configured namespace under a name derived from the migration, and creates it. When
 * synchronous runs are configured, it then polls the job until it ends and rechecks the row. Down
 * only removes the tracking row.
 */
using System.Diagnostics;
using k8s;
using k8s.Autorest;
using k8s.Models;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Entities;
// ReSharper disable ClassNeverInstantiated.Global

namespace UiPath.ProcessMining.Core.Migrations;

public abstract class DataMigrationStep : Migration
{
    /// <summary>
    /// Used as the DataMigrations key and, lowercased, as the Kubernetes job name.
    /// </summary>
    protected abstract string DataMigrationName { get; }
    /// <summary>
    /// Replaces the __migration_tag__ placeholder in the first container's image.
    /// </summary>
    protected abstract string ImageTag { get; }
    /// <summary>
    /// When true and the environment is AutomationSuite, the migration is recorded as Skipped
    /// instead of being run.
    /// </summary>
    protected abstract bool CloudOnly { get; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private MetadataDbContext _dbContext;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IKubernetes _k8sClient;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ILogger _logger;

    // Optional, set to null for in-cluster job
    private readonly string? _namespace;
    /// <summary>
    /// Falls back through three configuration keys to Development, so it is never null after
    /// construction.
    /// </summary>
    private readonly string? _env;
    private readonly bool _runMigrationsSynchronously;

    /// <summary>
    /// Existing job that every migration job is copied from; it is only read, and each copy is
    /// created under its own name.
    /// </summary>
    private const string TemplateJobName = "process-mining-data-migration-template";

    protected DataMigrationStep(MetadataDbContext dbContext, IKubernetes kubeClient, IConfiguration configuration,
        ILogger logger)
    {
        _dbContext = dbContext;
        _k8sClient = kubeClient;
        _logger = logger;
        // If neither key is set, MigrationIsDone reports every migration done, so no job is ever
        // created.
        _namespace = configuration.GetValue<string?>("DataMigrations:Namespace") ??
                     configuration.GetValue<string?>("WorkloadIdentity:Namespace");
        _env = configuration.GetValue<string?>("DataMigrations:Environment")
               ?? configuration.GetValue<string?>("DOTNET_Environment")
               ?? configuration.GetValue<string?>("ASPNETCORE_ENVIRONMENT")
               ?? Environments.Development;
        // A missing value gives false, so by default jobs are started without waiting for them.
        _runMigrationsSynchronously =
            configuration.GetValue<bool?>("DataMigrations:RunSynchronously").GetValueOrDefault();
    }

    /// <summary>
    /// Done and Skipped count as done; Pending, any other status, or a missing row means a job
    /// is still needed.
    /// </summary>
    private bool MigrationIsDone(string migrationName) // for eliminating redundant jobs
    {
        if (_namespace is null)
        {
            return true;
        }
        // Find looks up by primary key, checking tracked entities before querying the database.
        var migration = _dbContext.DataMigrations.Find(migrationName);
        if (migration is not null)
        {
            _logger.LogWarning("Migration {MigrationName} status is {MigrationStatus}", migrationName,
                migration.Status);

            return migration.Status is DataMigrationStatus.Done or DataMigrationStatus.Skipped;
        }
        else
        {
            _logger.LogWarning("Migration {MigrationName} not found!", migrationName);
            return false;
        }
    }

    /// <summary>
    /// Updates status and LastModified on an existing row or inserts a new one, saving at once in
    /// both cases so the status is stored before any job is created.
    /// </summary>
    private void RecordMigrationWithStatus(string migrationName, DataMigrationStatus status)
    {
        var migration = _dbContext.DataMigrations.Find(migrationName);
        if (migration is not null)
        {
            _logger.LogInformation("Migration {MigrationName} already exists, updating status to pending", migrationName);
            migration.Status = status;
            migration.LastModified = DateTime.UtcNow;
            _dbContext.SaveChanges();
        }
        else
        {
            _dbContext.DataMigrations.Add(new DataMigration { MigrationId = migrationName, Status = status });
            _dbContext.SaveChanges();
        }
    }

    private void WaitForMigrationToComplete(string migrationName)
    {
        if (MigrationIsDone(migrationName))
        {
            return;
        }

        // Blocks on the async poll because migration steps run synchronously; the job ending is
        // not enough, as the recheck below needs the row to read Done or Skipped.
        jobCompletionPollingAsync(migrationName.ToLowerInvariant()).GetAwaiter().GetResult();
        if (!MigrationIsDone(migrationName))
        {
            throw new Exception($"Migration {migrationName} did not complete successfully");
        }
    }

    protected void RunMigration(VolumeMountRequest? volumeMountRequest = null)
    {
        // Lowercased because Kubernetes object names must be lowercase, e.g. MyMigration becomes
        // mymigration.
        var jobName = DataMigrationName.ToLowerInvariant();

        if (MigrationIsDone(DataMigrationName))
        {
            _logger.LogInformation("Migration {MigrationName} already completed, skipping", DataMigrationName);
            return;
        }

        var isCloudOnlyOnHostedCluster = _env!.Equals("AutomationSuite", StringComparison.OrdinalIgnoreCase) && CloudOnly;

        // A rerun after a failed start sees Pending and tries again, while Skipped stops later
        // runs at the first check.
        var status = isCloudOnlyOnHostedCluster ? DataMigrationStatus.Skipped : DataMigrationStatus.Pending;
        RecordMigrationWithStatus(DataMigrationName, status);

        if (isCloudOnlyOnHostedCluster)
        {
            _logger.LogInformation("Migration {MigrationName} is cloud-only, skipping", DataMigrationName);
            return;
        }

        try
        {
            var job = _k8sClient.BatchV1.ReadNamespacedJob(TemplateJobName, _namespace);
            // Clearing Suspend and requiring one completion makes the copy run once; the finished
            // job is removed 300 seconds after it ends.
            job.Spec.Suspend = false;
            job.Spec.Completions = 1;
            job.Spec.TtlSecondsAfterFinished = 300; // 5 minutes
            job.Spec.Template.Metadata.Name = jobName;
            var labels = job.Spec.Template.Metadata.Labels;
            // Both labels get the job name, and this same dictionary becomes the new job's
            // metadata labels below.
            labels["job-name"] = labels["app.kubernetes.io/name"] = jobName;
            // remove other k8s controller's annotations and selector/match labels to avoid conflicts with idempotent job name
            RemoveK8sControllerSpecificLabels(job.Metadata.Annotations);
            RemoveK8sControllerSpecificLabels(job.Spec.Selector?.MatchLabels);
            RemoveK8sControllerSpecificLabels(job.Spec.Template.Metadata.Labels);
            // Fresh metadata leaves out server-set fields of the read template, keeping only name,
            // labels and annotations, so the API accepts it as a new object.
            job.Metadata = new V1ObjectMeta { Name = jobName, Labels = labels, Annotations = job.Metadata.Annotations };
            job.Status = new V1JobStatus();
            
            // Only the first container gets the image tag and any volume mount.
            var container = job.Spec.Template.Spec.Containers.First();
            container.Image = container.Image.Replace("__migration_tag__", ImageTag);

            if (volumeMountRequest is not null)
            {
                // The volume is backed by the named persistent volume claim and mounted at the
                // requested path.
                job.Spec.Template.Spec.Volumes.Add(new V1Volume
                {
                    Name = volumeMountRequest.Name,
                    PersistentVolumeClaim = new V1PersistentVolumeClaimVolumeSource
                    {
                        ClaimName = volumeMountRequest.PersistentVolumeClaimName
                    }
                });
                container.VolumeMounts.Add(new V1VolumeMount { MountPath = volumeMountRequest.MountPath, Name = volumeMountRequest.Name });
            }

            _logger.LogInformation("Creating job {JobName} in namespace {Namespace} with image {JobImage}",
                jobName, _namespace, container.Image);
            var jobCreated = false;
            // At most two attempts: a Conflict deletes the existing job and retries once; a second
            // Conflict ends the loop without a job and raises an error.
            for (var i = 0; i < 2 && !jobCreated; i++)
            {
                try
                {
                    _k8sClient.BatchV1.CreateNamespacedJob(job, _namespace);
                    jobCreated = true;
                }
                catch (HttpOperationException ex) when (ex.Response.StatusCode == System.Net.HttpStatusCode.Conflict)
                {
                    _logger.LogInformation("Job {JobName} already exists, deleting and recreating", jobName);
                    _k8sClient.BatchV1.DeleteNamespacedJob(jobName, _namespace);
                }
            }
            if (!jobCreated)
            {
                throw new Exception($"Job {jobName} could not be created because a job with the same name still exists");
            }
        }
        catch (HttpOperationException ex) when (ex.Response.StatusCode == System.Net.HttpStatusCode.NotFound)
        {
            _logger.LogError("Template job {JobName} not found, data migration is not possible", TemplateJobName);
            throw;
        }

        // By default the method returns once the job exists, leaving the tracking row Pending
        // while the job runs on its own.
        if (!_runMigrationsSynchronously)
        {
            return;
        }

        _logger.LogInformation("Synchronous run requested, waiting for migration {MigrationName} to complete",
            DataMigrationName);
        WaitForMigrationToComplete(DataMigrationName);
        _logger.LogInformation("Migration {MigrationName} completed successfully", DataMigrationName);
    }
    /// <summary>
    /// Reverting deletes only this migration's tracking row, so a later Up starts the job again.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DeleteData(
            table: nameof(MetadataDbContext.DataMigrations),
            keyColumn: nameof(DataMigration.MigrationId),
            keyValue: DataMigrationName);
    }

    /// <summary>
    /// Checks every 5 seconds and stops when the Succeeded count is 1, any pod has failed, or the
    /// job is gone, for example after its TTL removed it; other responses retry with no limit in
    /// the loop itself.
    /// </summary>
    private async Task jobCompletionPollingAsync(string jobName)
    {
        while (true)
        {
            var jobStatus = await _k8sClient.BatchV1.ReadNamespacedJobStatusWithHttpMessagesAsync(jobName, _namespace);
            if (jobStatus.Response.IsSuccessStatusCode)
            {
                if (jobStatus.Body.Status.Succeeded == 1)
                {
                    _logger.LogInformation("Kubernetes job {JobName} completed successfully", jobName);
                    break;
                }
                else if (jobStatus.Body.Status.Failed > 0)
                {
                    _logger.LogError("Kubernetes job {JobName} failed ", jobName);
                    break;
                }
                else
                {
                    _logger.LogDebug(
                        "Kubernetes job {JobName} still running with status {NActive} active pods, retrying in 5 seconds",
                        jobName, jobStatus.Body.Status.Active);
                }
            }
            else if (jobStatus.Response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                _logger.LogInformation("Kubernetes job {JobName} not found, assuming already completed", jobName);
                break;
            }
            else
            {
                _logger.LogInformation("Kubernetes api failed, retrying in 5 seconds");
            }

            await Task.Delay(TimeSpan.FromSeconds(5));
        }
    }

    /// <summary>
    /// Checks ignore case: batch.kubernetes.io/job-name and helm.sh/chart are removed, as is any
    /// key ending in controller-uid, while app.kubernetes.io/name stays.
    /// </summary>
    internal static bool IsLabelToRemove(string label) =>
        label.StartsWith("batch.kubernetes.io/", StringComparison.OrdinalIgnoreCase)
        || label.StartsWith("helm.sh/", StringComparison.OrdinalIgnoreCase)
        || label.EndsWith("controller-uid", StringComparison.OrdinalIgnoreCase);

    internal static void RemoveK8sControllerSpecificLabels(IDictionary<string, string>? labels)
    {
        // A null dictionary, such as a selector without match labels, is left alone.
        if (labels is null)
        {
            return;
        }

        foreach (var label in labels.Keys.Where(IsLabelToRemove)) labels.Remove(label);
    }
}
