/*
 * Defines a positional record, derived from AppRecord, that carries an app's identity, tenant,
 * name, type version, permitted actions, restricted fields, optional rule set, data source type
 * and creating service.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Permissions;

namespace UiPath.ProcessMining.Core.Repositories.Records;

/// <summary>
/// Each parameter becomes an init-only property; only AppTypeKey, Model and SetOfRules are declared
/// nullable.
/// </summary>
public record AppFoundRecord(
        AppId Id,
        TenantId Tenant,
        string Name,
        string? AppTypeKey,
        Semver.SemVersion AppTypeVersion,
        string? Model,
        ProcessAppActions Actions,
        IReadOnlyCollection<FieldId> RestrictedFields,
        CombinedSetOfRulesSpecDto? SetOfRules,
        DataSourceType DataSourceType,
        string Description,
        CreatedByService CreatedByService)
    : AppRecord;
