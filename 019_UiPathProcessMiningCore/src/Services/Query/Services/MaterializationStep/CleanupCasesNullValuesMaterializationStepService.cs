/*
 * Filters rows with a null primary key out of every process's case table. It runs the shared
 * null-cleanup step over the case tables and keeps the base's default cleanup column, the primary
 * key.
 */
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class CleanupCasesNullValuesMaterializationStepService : CleanupNullValuesMaterializationStepServiceBase<DataModelTableDto>
{
    public CleanupCasesNullValuesMaterializationStepService(
        IQueryExecutor queryExecutor,
        IAppModelProviderService appModelProviderService,
        IMessageReportingService messages)
        : base(queryExecutor, appModelProviderService, messages)
    { }

    /// <summary>
    /// Yields one case table per process. A table with no case DTO of the same name is skipped by
    /// the base.
    /// </summary>
    protected override IEnumerable<Table> GetTables(AppModel application) =>
        application.Processes.Select(p => p.Cases.CaseTable);
}
