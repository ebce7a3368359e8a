using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Fails the run when a field that the later steps need has no data: the special fields of each
/// process (case id, event id, activity, end, transition nodes) and the activity and end columns of
/// each events table. The existing-fields step before this one records only columns that hold a
/// non-null value, so a field that does not exist is missing or all NULL. The event log table of a
/// multi-process app is left out: the event log V2 step builds it later from the events tables.
/// </summary>
public class ValidateRequiredFieldsMaterializationStepService : IMaterializationStepService
{
    private readonly IAppModelProviderService appModelProviderService;
    private readonly IMessageReportingService messages;

    public ValidateRequiredFieldsMaterializationStepService(IAppModelProviderService appModelProviderService, IMessageReportingService messages)
    {
        this.appModelProviderService = appModelProviderService;
        this.messages = messages;
    }

    public Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto), internalPmtFieldsOptional: true);
        var dataModel = context.QmDetailsDto.DataModel ?? context.AppModelDto.CreateDataModel();
        var processEventLogTables = application.SupportsMultiProcess
            ? application.Processes.Select(p => new MultiProcessTables(p.Id).EventLogTableName).ToHashSet()
            : [];

        var hasAnyError = false;
        var requiredFields = application.SpecialFields.Where(f => !processEventLogTables.Contains(f.Table.Id)).ToHashSet();
        foreach (var eventsTable in dataModel.Tables.OfType<DataModelEventDto>())
        {
            if (!application.Tables.TryGetValue(eventsTable.Name, out var table) || table.IsDeletedFromDataModel)
                continue;
            foreach (var column in new[] { eventsTable.ActivityColumn, eventsTable.EndColumn })
            {
                if (table.GetOptionalFieldByColumn(column) is { } field)
                {
                    requiredFields.Add(field);
                    continue;
                }
                messages.Report(UserError.RequiredColumnIsMissing, new Dictionary<string, string> { ["ColumnName"] = column.Value, ["TableName"] = table.Id });
                hasAnyError = true;
            }
        }

        foreach (var field in requiredFields.Where(f => !f.Exists))
        {
            messages.Report(UserError.RequiredFieldIsMissingOrAllNull, new Dictionary<string, string> { ["FieldId"] = field.Id.Value });
            hasAnyError = true;
        }

        // Every missing field is reported before the run stops, so the user sees them all at once.
        if (hasAnyError)
            throw new QueryMaterializationValidationFailedException("Required fields are missing or contain only NULL values. Please refer to the log for details.");

        return Task.FromResult(context.QmDetailsDto);
    }
}
