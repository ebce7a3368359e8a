/*
 * Describes an app's identity, tenant, name, status and type key and version. It also holds the
 * state of its development environment: build status, last build time and whether the environment
 * is initialized.
 */
using System;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Transformation;

namespace UiPath.ProcessMining.Core.Apps;

public record AppMetadata
{
    public AppId Id { get; init; }

    public TenantId Tenant { get; init; }

    /// <summary>
    /// Application name.
    /// </summary>
    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// Application status.
    /// </summary>
    public AppStatus Status { get; init; }

    /// <summary>
    /// Until set, a new app reports an unknown build, no last build time and an uninitialized
    /// environment.
    /// </summary>
    public DevEnvStatus DevEnvStatus { get; init; } = new DevEnvStatus
    {
        DevStatus = BuildStatus.Unknown,
        LastBuildTime = null,
        EnvironmentInitialized = false
    };

    /// <summary>
    /// Application type identifier.
    /// </summary>
    public string AppTypeKey { get; init; } = string.Empty;

    /// <summary>
    /// Application type version.
    /// </summary>
    public string AppTypeVersion { get; init; } = string.Empty;
}



/// <summary>
/// The parameter list is empty, so values are set only through the init properties.
/// </summary>
public record DevEnvStatus()
{
    public BuildStatus DevStatus { get; init; }

    public DateTime? LastBuildTime { get; init; }

    public bool EnvironmentInitialized { get; init; } = false;
};
