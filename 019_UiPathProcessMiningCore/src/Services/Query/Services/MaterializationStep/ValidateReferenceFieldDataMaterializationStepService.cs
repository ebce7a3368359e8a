using System.Globalization;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Counts the rows whose references point at no record and records in the shared context what
/// CleanupReferenceFieldViolations must fix: foreign keys to be made NULL, and events without a
/// case, cases without events and (outside Prepare) model-only events without a case, whose rows
/// are deleted. Multi-process apps get no cleanup, so they are not checked.
/// </summary>
public class ValidateReferenceFieldDataMaterializationStepService : IMaterializationStepService
{
    private readonly IQueryExecutor _queryExecutor;
    private readonly IAppModelProviderService _appModelProviderService;
    private readonly IMessageReportingService _messages;
    private readonly ValidateReferenceFieldDataContext _referenceFieldData;

    public ValidateReferenceFieldDataMaterializationStepService(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService, IMessageReportingService messages, ValidateReferenceFieldDataContext referenceFieldData)
    {
        _queryExecutor = queryExecutor;
        _appModelProviderService = appModelProviderService;
        _messages = messages;
        _referenceFieldData = referenceFieldData;
    }

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        // Results of an earlier run or retry are dropped first, so the cleanup acts on this run only.
        var results = _referenceFieldData.Reset();
        var application = _appModelProviderService.FromDto(context.AppModelDto,
            new AppModelDetails(context.QmDetailsDto), context.MaterializeMode.HasFlag(MaterializeMode.Prepare));
        if (application.SupportsMultiProcess)
        {
            return context.QmDetailsDto;
        }

        // Case references of process tables are not made NULL: the cleanup deletes their rows.
        var caseReferences = new HashSet<IField>();
        foreach (var process in application.Processes)
        {
            var caseKey = process.CaseIdentifier.Table.PrimaryKey;
            var eventsCase = process.EventLog.EventLogTable.GetCaseReferenceField(process);
            caseReferences.UnionWith(new IField?[] { eventsCase, process.Transitions?.CaseId,
                process.EventLogModelOnly.Table?.GetCaseReferenceFieldOptional(process),
                process.TransitionsModelOnly.Table?.GetCaseReferenceFieldOptional(process) }.OfType<IField>());
            if (caseKey == null)
                continue;

            results.EventsWithoutCases |= await CountAndReportDeleted(eventsCase, caseKey, cancellationToken);
            results.CasesWithoutEvents |= await CountAndReportDeleted(caseKey, eventsCase, cancellationToken);
            if (context.MaterializeMode != MaterializeMode.Prepare && process.EventLogModelOnly.Table != null)
            {
                results.ModelOnlyEventsWithoutCase |= await CountAndReportDeleted(
                    process.EventLogModelOnly.Table.GetCaseReferenceField(process), caseKey, cancellationToken);
            }
        }

        var foreignKeys = application.Tables.Values
            .Where(table => !table.IsDeletedFromDataModel)
            .SelectMany(table => table.ForeignKeys)
            .Where(field => field.Exists && !caseReferences.Contains(field) && field.Reference.Exists);
        foreach (var field in foreignKeys)
        {
            var count = await CountMissingReferences(field, field.Reference, cancellationToken);
            if (count == 0)
                continue;
            _messages.Report(UserInformation.RecordsInTableWithNoCorrespondingRecordsToBeNullified, new Dictionary<string, string>
            {
                ["Count"] = count.ToString(CultureInfo.InvariantCulture),
                ["T1"] = field.Table.Id,
                ["C1"] = field.Column.Value,
                ["T2"] = field.Reference.Table.Id,
                ["C2"] = field.Reference.Column.Value,
            });
            results.ForeignKeysWithBrokenReferences.Add(field);
        }

        return context.QmDetailsDto;
    }

    /// <summary>
    /// Reports the rows of the referring field's table that the cleanup will delete, and tells
    /// whether there are any.
    /// </summary>
    private async Task<bool> CountAndReportDeleted(ColumnField referring, ColumnField referred, CancellationToken cancellationToken)
    {
        var count = await CountMissingReferences(referring, referred, cancellationToken);
        if (count > 0)
        {
            _messages.Report(UserWarning.RecordsInTableWithNoCorrespondingRecordsToBeDeleted, new Dictionary<string, string>
            {
                ["Count"] = count.ToString(CultureInfo.InvariantCulture),
                ["T1"] = referring.Table.Id,
                ["T2"] = referred.Table.Id,
            });
        }
        return count > 0;
    }

    /// <summary>
    /// Counts the rows whose referring value is set but matches no row of the referred field.
    /// </summary>
    private async Task<long> CountMissingReferences(ColumnField referring, ColumnField referred, CancellationToken cancellationToken)
    {
        var referringValue = referring.ColumnReferenceOrConstantNull();
        var matches = new Exists(new SelectClause(null, [new ColumnExpression(new ConstantInteger(1))],
            new From(new TableName(referred.Table.Fqn)),
            new Where(new BooleanOperatorEqual(referred.ColumnReferenceOrConstantNull(), referringValue))));
        var count = await _queryExecutor.QueryWarehouseAsync<long>(new SelectClause(
            columns: [new ColumnExpression(new CountStar(), new ColumnAlias("Count"))],
            from: new From(new TableName(referring.Table.Fqn)),
            where: new Where(new AndNode([new Not(new IsNullOperator(referringValue)), new Not(matches)]))), cancellationToken);
        return count.Single();
    }
}
