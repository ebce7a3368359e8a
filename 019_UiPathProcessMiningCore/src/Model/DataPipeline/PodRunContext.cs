/*
 * Groups what a pipeline pod run needs: image and workload-identity options, configuration, host
 * environment, and three feature-flag booleans in their own record.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

using UiPath.ProcessMining.Core.Model.Config;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record PodRunContext(
    ImageOptions ImageOptions,
    WorkloadIdentityOptions WorkloadIdentityOptions,
    IConfiguration Configuration,
    IHostEnvironment HostEnvironment,
    FeatureFlagsContext FeatureFlags);

public record FeatureFlagsContext(
    bool AnomalyDetection,
    bool HierarchicalActivitySupport,
    bool Inefficiencies);
