/*
 * Exports selected process tables to an external stage as CSV files during a materialization step,
 * driven by a feature-flag JSON config that names the destination and, optionally, the tables.
 * Execute resolves each requested name against the first process of the app model, gathers that
 * table's column fields by reflection, and builds an export statement that the query executor runs
 * as a warehouse admin command. Each table succeeds, is skipped with a warning, or fails on its
 * own, so one bad table does not stop the rest. The returned details record the file path of every
 * table that was exported.
 */
using System.Globalization;
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.FeatureFlags.Contract;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.Middleware;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.ApplicationMetadataContext;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class ExportToObjectStorageMaterializationStepService(
    IQueryExecutor queryExecutor,
    IAppModelProviderService appModelProviderService,
    IFeatureFlagProvider featureProvider,
    ITenantIdProvider tenantIdProvider,
    IApplicationMetadataContext applicationMetadataContext,
    IMessageReportingService messages,
    ILogger<ExportToObjectStorageMaterializationStepService> logger
)
    : IMaterializationStepService
{
    public async Task<MaterializationDetailsDto> Execute(
        IMaterializationContext context,
        CancellationToken cancellationToken
    )
    {
        var exportConfig = featureProvider.GetObject<TableExportConfig>("ExportDataToExternalBlob.Json");
        var destination = exportConfig.Destination;
        // With no destination configured, nothing is exported and the context's details come back
        // unchanged.
        if (string.IsNullOrEmpty(destination)) return context.QmDetailsDto;

        // Without a configured table list, only the internal Cases table is exported.
        var tablesToExport = exportConfig.Tables ?? [QueryConstants.InternalName("Cases")];
        var application = appModelProviderService.FromDto(
            context.AppModelDto,
            new AppModelDetails(context.QmDetailsDto),
            false
        );
        // One timestamp is taken here and shared by every table, so all files from a single run
        // sit under the same timestamp folder.
        var exportParams = new TableExportParams(
            tenantIdProvider.GetTenantId(),
            applicationMetadataContext.StageId ?? StageId.Empty,
            DateTime.UtcNow,
            destination
        );

        var qmDetailsDto = context.QmDetailsDto;
        // The with-expression supplies an empty dictionary so the indexer write below cannot hit
        // null; when a dictionary already exists, that same one is written into.
        if (qmDetailsDto.ExportedTables is null) qmDetailsDto = qmDetailsDto with { ExportedTables = new Dictionary<string, string>() };
        // export table if it is specified in the list
        foreach (var tableName in tablesToExport)
        {
            // The table comes back null for names that are not internal, for unknown names and
            // when the app model has no process.
            var (table, fields) = GetExportedTableAndFields(tableName, application);
            var messageDetails = new Dictionary<string, string>
            {
                { "TableName", table?.Fqn ?? tableName },
                { "StageName", destination },
            };
            try
            {
                if (
                    table is not null && ExportTableStatement(exportParams, table, fields) is ExportTable exportStatement
                )
                {
                    await queryExecutor.ExecuteWarehouseAdminCommandAsync(exportStatement, cancellationToken);
                    // Keys are the names as requested, and values join the destination and the
                    // file path with "/", e.g. "@stage" and "a/b/c/T.csv" give
                    // "@stage/a/b/c/T.csv".
                    qmDetailsDto.ExportedTables[tableName] = exportParams.Destination + "/" + exportStatement.FilePath.Value;
                    messages.Report(UserInformation.SuccessfullyExportedTable, messageDetails);
                }
                else
                {
                    messages.Report(UserWarning.CannotExportTable, messageDetails);
                }
            }
            catch (Exception e)
            {
                // Catching per table logs the error, adds its message to the report details and
                // moves on to the next table.
                logger.QueryMaterializationExportingTableFailed(e, tableName);
                messageDetails["ErrorMessage"] = e.Message;
                messages.Report(UserWarning.ErrorWhileExportingTable, messageDetails);
            }
        }

        return qmDetailsDto;
    }

    private static (Table? table, IEnumerable<IField>) GetExportedTableAndFields(string tableName, AppModel application)
    {
        if (!QueryConstants.IsInternalName(tableName))
            return (null, Array.Empty<IField>());
        if (application.Processes.FirstOrDefault() is not { } process)
            return (null, Array.Empty<IField>());

        // After the internal-name check, the first two characters are dropped and the rest picks
        // the table; Transitions may be absent, giving a null table.
        return tableName[2..] switch
        {
            "Cases" => (process.Cases.CaseTable, GetFields(process.Cases)),
            "Transitions" => (process.Transitions?.TransitionsTable, GetFields(process.Transitions)),
            "EventLog" => (process.EventLog.EventLogTable, GetFields(process.EventLog)),
            _ => (null, Array.Empty<IField>())
        };
    }

    /// <summary>
    /// Reflects over the object's public properties whose type can hold an IField and reads their
    /// values; OfType drops nulls, and a null object yields an empty sequence.
    /// </summary>
    private static IEnumerable<IField> GetFields(object? fieldsObject) =>
        fieldsObject
            ?.GetType()
            .GetProperties()
            .Where(f => f.PropertyType.IsAssignableTo(typeof(IField)))
            .Select(f => f.GetValue(fieldsObject))
            .OfType<IField>()
        ?? Array.Empty<IField>();

    private static IStatement? ExportTableStatement(TableExportParams p, Table t, IEnumerable<IField> fields)
    {
        // Only column fields whose column reference is an IExpression become selected columns.
        var columns = fields
            .OfType<ColumnField>()
            .Select(f => f.ToColumnReference)
            .OfType<IExpression>()
            .Select(e => new ColumnExpression(e))
            .ToList();

        // A table with no exportable columns produces no statement, which the caller reports as a
        // warning.
        if (columns.Count == 0 || t is null) return null;

        var select = new SelectClause(distinct: null, columns: columns, from: new From(new TableName(t.Fqn)));
        var stageName = new SnowflakeStageName(p.Destination);
        var tenantId = p.TenantId.ToString("N", CultureInfo.InvariantCulture);
        var appStageId = p.AppStageId.ToString("N", CultureInfo.InvariantCulture);
        var tableTimestamp = p.Timestamp.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        var tableName = t.Fqn;
        // The path nests tenant, app stage and a fourteen-digit UTC timestamp before the table's
        // fully qualified name, so repeated runs never overwrite earlier files.
        var filePath = new FileNameFragment($"{tenantId}/{appStageId}/{tableTimestamp}/{tableName}.csv");
        var exportCommand = new ExportTable(filePath, stageName, select);
        return exportCommand;
    }
}
