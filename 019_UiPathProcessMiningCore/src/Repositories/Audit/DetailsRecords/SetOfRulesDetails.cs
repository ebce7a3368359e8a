/*
 * Audit detail records for adding and removing an app's sets of rules and their assignments. Each
 * concrete record fixes its Action through the abstract base. The base files every entry under the
 * app: the entity is the app's Guid, the category is AccessControl and the entity type is App, so
 * the set-of-rules id and any assignee travel only as record fields.
 */
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Repositories.Audit.DetailsRecords;

/// <summary>
/// Audit entries of an app's sets of rules and their assignments, recorded against the app.
/// </summary>
public abstract record SetOfRulesAuditDetails(AppId AppId, SetOfRulesId SetOfRulesId, Action Action) : IAuditDetails
{
    public Guid Entity => AppId.Value;
    public Category Category => Category.AccessControl;
    public EntityType EntityType => EntityType.App;
}

public record AddSetOfRulesDetails(AppId AppId, SetOfRulesId SetOfRulesId)
    : SetOfRulesAuditDetails(AppId, SetOfRulesId, Action.AddSetOfRules);

public record RemoveSetOfRulesDetails(AppId AppId, SetOfRulesId SetOfRulesId)
    : SetOfRulesAuditDetails(AppId, SetOfRulesId, Action.DeleteSetOfRules);

/// <summary>
/// The assignee is only an extra member; the audited entity stays the app, not the principal.
/// </summary>
public record AddSetOfRulesAssignmentDetails(AppId AppId, SetOfRulesId SetOfRulesId, PrincipalId AssigneeId)
    : SetOfRulesAuditDetails(AppId, SetOfRulesId, Action.AddSetOfRulesAssignment);

public record RemoveSetOfRulesAssignmentDetails(AppId AppId, SetOfRulesId SetOfRulesId, PrincipalId AssigneeId)
    : SetOfRulesAuditDetails(AppId, SetOfRulesId, Action.RemoveSetOfRulesAssignment);
