using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
///     Represents a materialization step service for replacing string ID fields with integer fields in a process mining
///     application.
/// </summary>
/// <param name="queryExecutor"> A service to execute queries. </param>
/// <param name="appModelProviderService"> A service to provide the app model. </param>
/// <param name="messages"> The service used to send messages to the pipeline events. </param>
public class IntegerIdFieldMaterializationStepService(
    IQueryExecutor queryExecutor,
    IAppModelProviderService appModelProviderService,
    IMessageReportingService messages)
    : ReplaceWithIntegerFieldOptimizationMaterializationServiceStepBase(queryExecutor, appModelProviderService)
{
    /// <inheritdoc />
    protected override IEnumerable<ExtraFieldDto> ConvertToExtraFields(
        IEnumerable<FieldReplacementInfo> replacements)
    {
        foreach (var replacement in replacements)
        {
            // The original column is kept as an ordinal field under its source field id, next to
            // the new integer field.
            yield return new ExtraFieldDto(
                replacement.SourceTable.Id,
                new ColumnFieldDto(replacement.SourceColumn, DataKind.Ordinal, replacement.SourceFieldId));
            yield return new ExtraFieldDto(replacement.SourceTable.Id, replacement.NewFieldDto);
        }
    }

    /// <inheritdoc />
    protected override async Task<IReadOnlyCollection<FieldReplacementInfo>> DetermineFieldsAndCreateMapping(
        AppModel application, CancellationToken cancellationToken)
    {
        // Mapping tables are built before replacements are worked out, because every replacement
        // points at a mapping table.
        var idFieldReplacements = await DetermineIdFieldsToReplace(application, cancellationToken);

        foreach (var idFieldReplacement in idFieldReplacements)
        {
            messages.Report(
                UserInformation.GeneratingIntegerId,
                new Dictionary<string, string>
                    { { "Table", idFieldReplacement.Field.Table.Id }, { "Field", idFieldReplacement.Field.Column.Value } }
            );
            await CreateSequenceAndMappingTable(idFieldReplacement, cancellationToken);
        }

        // Reference fields that point at a replaced id reuse that id's mapping table, so both
        // sides map to the same integers.
        return DetermineFieldReplacements(application, idFieldReplacements);
    }

    /// <inheritdoc />
    protected override string GetViewName(Table table)
    {
        return QueryConstants.QmPrefixed("int_id_mapped__" + table.Id);
    }

    /// <summary>
    ///     Determines the field replacements for the given application and ID field replacements.
    /// </summary>
    /// <param name="application"> The application model. </param>
    /// <param name="idFieldReplacements"> The ID field replacements. </param>
    /// <returns> The collection of field replacement information. </returns>
    private static IReadOnlyCollection<FieldReplacementInfo> DetermineFieldReplacements(AppModel application,
        IEnumerable<IdFieldReplacement> idFieldReplacements)
    {
        var replacements = idFieldReplacements.SelectMany(r =>
        {
            var idFieldReplacement =
                new IdFieldReplacementInfo(r.Field, r.MappingTable);

            var referenceFieldReplacements = application.Fields.Values.OfType<ReferenceField>()
                .Where(rf => rf.Reference == r.Field)
                .Select(rf => new ReferenceFieldReplacementInfo(rf, r.MappingTable));
            // The id field itself comes first, followed by every reference field that points at
            // it.
            return new FieldReplacementInfo[]
            {
                idFieldReplacement
            }.Concat(referenceFieldReplacements);
        }).ToList();

        return HandleParentEventIdReplacement(application, replacements);
    }

    /// <summary>
    ///     Handles the replacement of parent event ID fields in an application model with corresponding ordinal field
    ///     replacements.
    /// </summary>
    /// <param name="application"> The application model. </param>
    /// <param name="replacements"> The list of field replacements to be modified. </param>
    private static IReadOnlyCollection<FieldReplacementInfo> HandleParentEventIdReplacement(AppModel application,
        List<FieldReplacementInfo> replacements)
    {
        var parentEventIdReplacements = new List<OrdinalFieldReplacementInfo>();
        foreach (var processDefinition in application.Processes)
        {
            var eventIdField = processDefinition.EventLog.EventId;
            // Processes without a parent event id need no extra replacement.
            if (processDefinition.EventLog.ParentEventId is not {} parentEventId)
                continue;

            // SingleOrDefault throws if more than one replacement has the event id field as its
            // source.
            var eventIdReplacement = replacements.SingleOrDefault(r => r.SourceFieldId == eventIdField.Id);
            // When the event id is not replaced, the parent event id stays as it is.
            if (eventIdReplacement is null)
                continue;

            // The parent event id reuses the event id mapping so parent links keep matching the
            // new event ids.
            parentEventIdReplacements.Add(new OrdinalFieldReplacementInfo(
                parentEventId,
                eventIdReplacement.MappingTable));
        }

        return [..replacements, ..parentEventIdReplacements];
    }

    /// <summary>
    ///     Determines the ID fields to be replaced in an application model.
    /// </summary>
    /// <param name="application"> The application model. </param>
    /// <param name="cancellationToken"> A cancellation token that can be used to cancel the operation. </param>
    /// <returns>
    ///     A collection of <see cref="IdFieldReplacement" /> objects representing the ID fields to be replaced.
    /// </returns>
    private async Task<IReadOnlyCollection<IdFieldReplacement>> DetermineIdFieldsToReplace(AppModel application,
        CancellationToken cancellationToken)
    {
        // Transitions and event log tables are left out; the transitions table of the first
        // process is excluded even when it is not flagged as one. Only the first IdField of each
        // table is taken, and tables without one are dropped.
        var allIdFields = application.Tables.Values
            .Where(table => !table.IsTransitionsTable
                            && table.Id != application.Processes.FirstOrDefault()?.Transitions?.TransitionsTable.Id
                            && !table.IsDeletedFromDataModel
                            && !table.IsEventLogTable)
            .Select(table => table.Fields.Values.OfType<IdField>().FirstOrDefault())
            .OfType<IdField>()
            .ToList();

        // Column descriptions name tables by FQN; this maps them back to table ids so keys match
        // IdField.DbId, for example "Cases.Case_ID". Unknown FQNs are kept as they are.
        var tableIdFromFqn = application.Tables.ToDictionary(kv => kv.Value.Fqn, kv => kv.Value.Id);
        var fieldTypes = (await queryExecutor.QueryWarehouseAsync<DescribeColumns.ColumnInfo>(
                new DescribeColumns(allIdFields.Select(k => new TableName(k.Table.Fqn)).ToList()), cancellationToken))
            .ToDictionary(f => $"{tableIdFromFqn.TryGetValue(f.TableName) ?? f.TableName}.{f.ColumnName}",
                f => f.DataType);

        var result = new List<IdFieldReplacement>();

        foreach (var idField in allIdFields)
        {
            // A field with no described type is reported and skipped rather than failing the whole
            // step.
            if (!fieldTypes.TryGetValue(idField.DbId, out var dataType))
            {
                messages.Report(
                    SystemError.FieldWithUnknownDataType,
                    new Dictionary<string, string>
                    {
                        { "FieldId", idField.Id.Value }, { "DbId", idField.DbId }, { "Table", idField.Table.Fqn },
                        { "Column", idField.Column.Value },
                    }
                );
                continue;
            }

            // A numeric id with no negative values is left alone. One negative value is enough to
            // make it a replacement.
            if (dataType == "NUMBER")
            {
                var query = await queryExecutor.QueryWarehouseAsync<object>(
                    new SelectClause(
                        from: new From(new TableName(idField.Table.Fqn)),
                        columns: [new ColumnExpression(new ConstantInteger(1))],
                        where: new Where(new BooleanOperatorLess(
                            NonNullFields.ColumnReferenceOrConstantNull(idField), new ConstantInteger(0)))),
                    cancellationToken
                );
                // No rows means no value is below zero.
                if (!query.Any()) continue;
            }

            result.Add(new IdFieldReplacement(idField));
        }

        return result;
    }

    /// <summary>
    ///     Creates a sequence to gapless generate unique integers for new values, and a mapping table for replacing every
    ///     string value with an integer value.
    /// </summary>
    /// <param name="replacement"> The ID field replacement. </param>
    /// <param name="cancellationToken"> A cancellation token that can be used to cancel the operation. </param>
    private async Task CreateSequenceAndMappingTable(IdFieldReplacement replacement,
        CancellationToken cancellationToken)
    {
        // The sequence is recreated each time so numbering restarts for every mapping table.
        await queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new CreateOrReplaceSequence(new SequenceName(replacement.SequenceName)),
            cancellationToken
        );
        // Each source row gets the next sequence value as Mapped next to its Original value. For
        // rows "a", "b", "c" that gives 1, 2, 3 in the order the rows are read.
        await queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new CreateOrReplaceTableFromQuery(
                TableName: new TableName(replacement.MappingTable),
                new SelectClause(
                    from: new From(new TableName(replacement.Field.Table.Fqn)),
                    columns:
                    [
                        new ColumnExpression(
                            NonNullFields.ColumnReferenceOrConstantNull(replacement.Field), new ColumnAlias("Original")
                        ),
                        new ColumnExpression(new NextValue(new SequenceName(replacement.SequenceName)),
                            new ColumnAlias("Mapped")),
                    ]
                ),
                ReplaceMode.Replace, TransientMode.Transient, IndexMode.ColumnStore
            ), cancellationToken
        );
        // The sequence is only needed while the mapping table is filled, so it is dropped
        // afterwards.
        await queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new DropSequence(new SequenceName(replacement.SequenceName)),
            cancellationToken
        );
    }
}
