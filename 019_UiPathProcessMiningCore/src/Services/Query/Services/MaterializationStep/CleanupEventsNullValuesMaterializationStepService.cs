/*
 * Runs the shared null-cleanup step on event input tables. It widens the base's primary-key rule
 * so that rows with a null end value, activity or foreign key are also dropped from the cleaned
 * view.
 */
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class CleanupEventsNullValuesMaterializationStepService : CleanupNullValuesMaterializationStepServiceBase<DataModelEventDto>
{
    public CleanupEventsNullValuesMaterializationStepService(
        IQueryExecutor queryExecutor,
        IAppModelProviderService appModelProviderService,
        IMessageReportingService messages)
        : base(queryExecutor, appModelProviderService, messages)
    { }

    /// <summary>
    /// Tables deleted from the data model are excluded, so no view is built for them.
    /// </summary>
    protected override IEnumerable<Table> GetTables(AppModel application) =>
        application.Tables.Values.Where(t => t.IsEventsInputTable && !t.IsDeletedFromDataModel);

    protected override IEnumerable<ColumnId> GetColumnsToCleanup(DataModelEventDto tableDto)
    {
        var columns = new List<ColumnId>
        {
            tableDto.EndColumn,
            tableDto.ActivityColumn
        };

        // Adds one column per foreign key, so an event row needs every reference filled to remain.
        columns.AddRange(tableDto.ForeignKeys.Select(fk => fk.Column));

        // The base adds the primary key when the DTO has one.
        columns.AddRange(base.GetColumnsToCleanup(tableDto));

        return new List<ColumnId>(columns);
    }
}
