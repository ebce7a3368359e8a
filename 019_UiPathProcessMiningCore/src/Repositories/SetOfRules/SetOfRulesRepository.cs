/*
 * Manages configured sets of rules and their assignments for each app, and writes an audit entry
 * alongside each add or delete. Queries come back as deferred IQueryable values filtered by app,
 * so callers can compose them further. Adding or deleting a set runs in a serializable transaction
 * through the duration tracker and saves inside it. Adding or deleting an assignment only stages
 * the change and its audit entry, and leaves saving to the caller. Deleting a set is refused while
 * any assignment still points at it.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Repositories.Audit;
using UiPath.ProcessMining.Core.Repositories.Audit.DetailsRecords;
using UiPath.ProcessMining.Core.Services.TransactionDurationTracker;

namespace UiPath.ProcessMining.Core.Repositories.SetOfRules;

public class SetOfRulesRepository : ISetOfRulesRepository
{
    private readonly MetadataDbContext dbContext;
    private readonly IAuditRepository auditRepository;
    private readonly ITransactionDurationTrackerService transactionDurationTracker;

    public SetOfRulesRepository(
        MetadataDbContext dbContext,
        IAuditRepository auditRepository,
        ITransactionDurationTrackerService transactionDurationTracker)
    {
        this.dbContext = dbContext;
        this.auditRepository = auditRepository;
        this.transactionDurationTracker = transactionDurationTracker;
    }

    /// <summary>
    /// Every query filters on the app as well as the id, so an id that belongs to another app
    /// matches nothing.
    /// </summary>
    public IQueryable<ConfiguredSetOfRules> GetAllRules(AppId appId) =>
        this.dbContext.ConfiguredSetOfRules.Where(r => r.AppId == appId);
    public IQueryable<ConfiguredSetOfRules> GetRule(AppId appId, SetOfRulesId setOfRulesId) =>
        this.dbContext.ConfiguredSetOfRules.Where(r => r.AppId == appId && r.Id == setOfRulesId);
    /// <summary>
    /// Assignments are filtered through the navigation to their owning set, because that set's
    /// AppId decides which app they belong to.
    /// </summary>
    public IQueryable<ConfiguredSetOfRulesAssignment> GetAllAssignments(AppId appId) =>
        this.dbContext.ConfiguredSetOfRulesAssignments.Where(a => a.SetOfRules.AppId == appId);
    public IQueryable<ConfiguredSetOfRulesAssignment> GetRuleAssignments(AppId appId, SetOfRulesId setOfRulesId) =>
        this.dbContext.ConfiguredSetOfRulesAssignments.Where(a => a.SetOfRules.AppId == appId && a.SetOfRulesId == setOfRulesId);

    public async Task<SetOfRulesId> AddRulesAsync(ConfiguredSetOfRules setOfRules, CancellationToken cancellationToken)
    {
        await this.transactionDurationTracker.ExecuteInTransactionAsync(
            action: async cancellationToken =>
            {
                try
                {
                    this.dbContext.ConfiguredSetOfRules.Add(setOfRules);
                    // The audit entry is staged before the save, so the set and its audit row are
                    // written by the same SaveChangesAsync inside the transaction.
                    await this.auditRepository.AddAsync(new AddSetOfRulesDetails(setOfRules.AppId, setOfRules.Id), cancellationToken);

                    await this.dbContext.SaveChangesAsync(cancellationToken);
                }
                catch (DbUpdateException ex)
                    when (ex.IsUniqueConstraintViolation())
                {
                    // Only unique-key clashes become a duplicate exception; any other update
                    // failure propagates unchanged.
                    throw new SetOfRulesDuplicateException();
                }
            },
            isolationLevel: IsolationLevel.Serializable,
            cancellationToken: cancellationToken);

        // The returned id is the one already on the passed entity, read after the transaction has
        // finished.
        return setOfRules.Id;
    }

    /// <summary>
    /// Nothing in this method calls SaveChangesAsync or opens a transaction, so the assignment and
    /// its audit entry persist only when the caller saves the context.
    /// </summary>
    public async Task AddAssignmentAsync(AppId appId, ConfiguredSetOfRulesAssignment assignment, CancellationToken cancellationToken)
    {
        await this.dbContext.ConfiguredSetOfRulesAssignments.AddAsync(assignment, cancellationToken);
        await this.auditRepository.AddAsync(new AddSetOfRulesAssignmentDetails(appId, assignment.SetOfRulesId, assignment.AssigneeId), cancellationToken);
    }
    public async Task DeleteRulesAsync(AppId appId, SetOfRulesId setOfRulesId, CancellationToken cancellationToken)
    {
        await this.transactionDurationTracker.ExecuteInTransactionAsync(
            action: async cancellationToken =>
            {
                // A set that is missing, or that belongs to another app, raises NotFoundException
                // keyed by the set id.
                var setOfRules = await this.GetRule(appId, setOfRulesId)
                    .SingleOrDefaultAsync(cancellationToken)
                    ?? throw new NotFoundException(ErrorMessageKeys.SetOfRulesNotFound, ("id", setOfRulesId.ToString()));

                // This check runs inside the serializable transaction, so an assignment inserted
                // concurrently cannot slip in unseen before the delete commits.
                var hasAssignments = await this.GetRuleAssignments(appId, setOfRulesId).AnyAsync(cancellationToken);
                if (hasAssignments)
                {
                    throw new SetOfRulesHasAssignmentsException();
                }

                this.dbContext.ConfiguredSetOfRules.Remove(setOfRules);

                await this.auditRepository.AddAsync(new RemoveSetOfRulesDetails(appId, setOfRulesId), cancellationToken);

                await this.dbContext.SaveChangesAsync(cancellationToken);
            },
            isolationLevel: IsolationLevel.Serializable,
            cancellationToken: cancellationToken);
    }

    public async Task DeleteAssignmentAsync(AppId appId, SetOfRulesId setOfRulesId, PrincipalId assigneeId, CancellationToken cancellationToken)
    {
        // Checking for the set first lets a missing set and a missing assignment report different
        // not-found keys.
        if (!await this.GetRule(appId, setOfRulesId).AnyAsync(cancellationToken))
        {
            throw new NotFoundException(ErrorMessageKeys.SetOfRulesNotFound, ("id", setOfRulesId.ToString()));
        }

        // SingleOrDefaultAsync throws if more than one assignment for this set has the same
        // assignee.
        var assignment = await this.GetRuleAssignments(appId, setOfRulesId)
            .Where(a => a.AssigneeId == assigneeId)
            .SingleOrDefaultAsync(cancellationToken)
            ?? throw new NotFoundException(ErrorMessageKeys.SetOfRulesAssignmentNotFound, ("id", assigneeId.ToString()));

        // As when adding an assignment, the removal and its audit entry are only staged here; they
        // take effect when the caller saves.
        this.dbContext.ConfiguredSetOfRulesAssignments.Remove(assignment);

        await this.auditRepository.AddAsync(new RemoveSetOfRulesAssignmentDetails(appId, setOfRulesId, assigneeId), cancellationToken);
    }
}
