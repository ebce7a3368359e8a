/*
 * Represents app results as records built through static factories on the abstract AppRecord,
 * covering a not-found case, a bad-status case that carries the actual status, and a found case
 * that carries the app's full data.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Semver;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Permissions;
using UiPath.ProcessMining.Core.Repositories;

namespace UiPath.ProcessMining.Core.Repositories.Records;

public abstract record AppRecord
{
    /// <summary>
    /// Each read of this property builds a new instance rather than returning a shared one.
    /// </summary>
    public static AppNotFoundRecord AppNotFound { get => new(); }
    public static BadStatusRecord BadStatus(AppStatus actualStatus) => new(actualStatus);
    public static AppFoundRecord App (
                AppId id,
                TenantId tenant,
                string name,
                string appTypeKey,
                SemVersion appTypeVersion,
                string model,
                ProcessAppActions actions,
                IReadOnlyCollection<FieldId> restrictedFields,
                CombinedSetOfRulesSpecDto setOfRules,
                DataSourceType datasourceType,
                string? description,
                CreatedByService createdByService
             ) => new(id, tenant, name, appTypeKey, appTypeVersion, model, actions, restrictedFields, setOfRules, datasourceType, description, createdByService);
}

/// <summary>
/// Holds only the status passed to BadStatus, and record equality compares that value.
/// </summary>
public record BadStatusRecord(AppStatus ActualStatus):AppRecord;
