/*
 * Supplies the hooks a primary-key materialization step needs for event log input tables: which
 * tables get a key, which column it goes in, how its field id is built, and how the key is
 * described as a column field.
 */
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class EventsCalculatedEventIdMaterializationStepService : AddPrimaryKeysMaterializationStepServiceBase
{
    public EventsCalculatedEventIdMaterializationStepService(
        IQueryExecutor queryExecutor,
        IAppModelProviderService appModelProviderService,
        IMessageReportingService messages
    )
        : base(queryExecutor, appModelProviderService, messages)
    {
    }

    protected override bool InternalPmtFieldsOptional => true;

    // EventLog doesn't have primary key "Id" so we add a surrogate key
    protected override ColumnId GetPkColumnId(Table table) => EventLogColumns.CalculatedEventId;

    /// <summary>
    /// The field id comes from the table id plus the column id, so every events table gets its own
    /// id even though all of them share the same key column.
    /// </summary>
    protected override FieldId GetPkFieldId(Table table, ColumnId columnId) =>
        Utils.GenerateInternalFieldId(table.Id, columnId);

    /// <summary>
    /// Only tables flagged as events input are picked, and tables deleted from the data model are
    /// skipped.
    /// </summary>
    protected override IEnumerable<Table> GetTables(AppModel application) =>
        application.Tables.Values.Where(t => t.IsEventsInputTable && !t.IsDeletedFromDataModel);

    /// <summary>
    /// Display and visibility are left null, so the key gets no display name or visibility setting.
    /// </summary>
    protected override ColumnFieldDto GetColumnFieldDto(IdFieldDto idFieldDto) => new(
        name: idFieldDto.Column,
        kind: DataKind.Numeric, // Generated sk are numeric
        id: idFieldDto.Id,
        display: null,
        fieldVisibility: null
    );
}
