/*
 * Declares storage for configured sets of rules and their assignments to principals, with every
 * member scoped by AppId.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Repositories.SetOfRules;

public interface ISetOfRulesRepository
{
    /// <summary>
    /// Reads return IQueryable, so filtering and execution are left to the caller; adding a set
    /// returns its SetOfRulesId, and an assignment is deleted by app, set and assignee together.
    /// </summary>
    IQueryable<ConfiguredSetOfRules> GetAllRules(AppId appId);
    IQueryable<ConfiguredSetOfRules> GetRule(AppId appId, SetOfRulesId setOfRulesId);
    IQueryable<ConfiguredSetOfRulesAssignment> GetAllAssignments(AppId appId);
    IQueryable<ConfiguredSetOfRulesAssignment> GetRuleAssignments(AppId appId, SetOfRulesId setOfRulesId);
    Task<SetOfRulesId> AddRulesAsync(ConfiguredSetOfRules setOfRules, CancellationToken cancellationToken);
    Task DeleteRulesAsync(AppId appId, SetOfRulesId setOfRulesId, CancellationToken cancellationToken);
    Task AddAssignmentAsync(AppId appId, ConfiguredSetOfRulesAssignment assignment, CancellationToken cancellationToken);
    Task DeleteAssignmentAsync(AppId appId, SetOfRulesId setOfRulesId, PrincipalId assigneeId, CancellationToken cancellationToken);
}
