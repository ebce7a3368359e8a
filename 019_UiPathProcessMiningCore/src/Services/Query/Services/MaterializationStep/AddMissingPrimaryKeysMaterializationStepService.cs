using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// <see cref="IMaterializationStepService"/> that adds primary keys for every <see cref="Table"/>
/// whose PK is not defined in the datamodel, skipping events input tables and tables deleted from the datamodel.
/// This step intentionally materializes PKs that refer to the original data (not denormalized ones).
/// </summary>
public class AddMissingPrimaryKeysMaterializationStepService(
    IQueryExecutor queryExecutor,
    IAppModelProviderService appModelProviderService,
    IMessageReportingService messages) : AddPrimaryKeysMaterializationStepServiceBase(
    queryExecutor,
    appModelProviderService,
    messages)
{
    /// <summary>
    /// The application model is built with internal PMT fields required rather than optional.
    /// </summary>
    protected override bool InternalPmtFieldsOptional => false;

    /// <summary>
    /// Every table gets the same column name, so the column alone does not identify the table; the
    /// field id carries the table id.
    /// </summary>
    protected override ColumnId GetPkColumnId(UiPath.ProcessMining.Core.Apps.Table table)
        => new(QueryConstants.QmPrefixed("pk"));

    protected override FieldId GetPkFieldId(UiPath.ProcessMining.Core.Apps.Table table, ColumnId columnId)
        => new(QueryConstants.QmPrefixed("pk_" + table.Id));

    /// <summary>
    /// Only tables with no defined primary key qualify; events input tables and tables deleted from
    /// the data model are never given one.
    /// </summary>
    protected override IEnumerable<UiPath.ProcessMining.Core.Apps.Table> GetTables(AppModel application)
        => application.Tables.Values.Where(t => !t.IsEventsInputTable && t.PrimaryKey == null && !t.IsDeletedFromDataModel);

    protected override ColumnFieldDto GetColumnFieldDto(IdFieldDto idFieldDto) => idFieldDto;
}
