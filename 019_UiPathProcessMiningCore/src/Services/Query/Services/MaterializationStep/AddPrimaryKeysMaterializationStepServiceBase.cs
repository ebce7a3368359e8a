/*
 * Adds a generated numeric primary key to each table a subclass selects. It copies the table into
 * a new transient column-store table whose extra column is filled from a sequence, then rewrites
 * the materialization details so later steps read the copy. Execute builds the app model, creates
 * a shared sequence, copies each table and reports the added key, drops the sequence, and returns
 * the updated details. Subclasses decide which tables are keyed, the column and field ids, whether
 * internal fields are optional, and how the id field is exposed.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public abstract class AddPrimaryKeysMaterializationStepServiceBase : IMaterializationStepService
{
    /// <summary>
    /// All tables draw their keys from this one sequence, so generated values come from a single
    /// counter rather than one per table.
    /// </summary>
    public static readonly string SequenceName = QueryConstants.QmPrefixed("seq_common_primary_keys");
    
    private readonly IQueryExecutor queryExecutor;
    private readonly IAppModelProviderService appModelProviderService;
    private readonly IMessageReportingService messages;

    protected abstract bool InternalPmtFieldsOptional { get; }

    protected abstract IEnumerable<UiPath.ProcessMining.Core.Apps.Table> GetTables(AppModel application);

    protected abstract ColumnId GetPkColumnId(UiPath.ProcessMining.Core.Apps.Table table);

    protected abstract FieldId GetPkFieldId(UiPath.ProcessMining.Core.Apps.Table table, ColumnId columnId);

    protected abstract ColumnFieldDto GetColumnFieldDto(IdFieldDto idFieldDto);

    protected AddPrimaryKeysMaterializationStepServiceBase(
        IQueryExecutor queryExecutor,
        IAppModelProviderService appModelProviderService,
        IMessageReportingService messages)
    {
        this.queryExecutor = queryExecutor;
        this.appModelProviderService = appModelProviderService;
        this.messages = messages;
    }
    
    public async Task<MaterializationDetailsDto> Execute(
        IMaterializationContext context,
        CancellationToken cancellationToken)
    {
        var application = appModelProviderService.FromDto(context.AppModelDto,  new AppModelDetails(context.QmDetailsDto, null),  InternalPmtFieldsOptional);
        var missingPkTables = GetTables(application);

        // With no tables to key, the incoming details are returned unchanged, and no sequence is
        // created or dropped.
        if (!missingPkTables.Any())
            return context.QmDetailsDto;
        
        var extraFields = new List<ExtraFieldDto>();
        var tableFqns = context.QmDetailsDto.GetTableFqns();
        var sequenceName = new SequenceName(SequenceName);

        // The sequence is created or replaced before the loop, so every table in this run draws
        // from the same freshly created sequence.
        await queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new CreateOrReplaceSequence(sequenceName),
            cancellationToken
        );

        foreach (var table in missingPkTables)
        {
            var newViewName = QueryConstants.QmPrefixed($"int_added_pk_{table.Id}");
            var columnId = GetPkColumnId(table);
            var fieldId = GetPkFieldId(table, columnId);
            var idField = new IdFieldDto(columnId, fieldId);

            // select <columns>, nextval([sequenceName]) as [pk column] from table
            var columns = table.ColumnFields.Values.Where(f => f.Exists && f.Column != idField.Column)
                .Select((ColumnField field) => new ColumnExpression(field.ToColumnReference, null)).Distinct().ToList();
            
            // The key column is filtered out of the copied columns above and appended here as
            // nextval under the key's alias, so the copy never holds two columns with that name.
            // Distinct removes repeated column references, for example two fields mapped to the
            // same column.
            columns.Add(new ColumnExpression(new NextValue(sequenceName), new ColumnAlias(columnId)));
            var createViewCommand = new CreateOrReplaceTableFromQuery(
                new TableName(newViewName),
                new SelectClause(null, columns, new From(new TableName(table.Fqn))),
                ReplaceMode.Replace,
                TransientMode.Transient,
                IndexMode.ColumnStore
            );

            await queryExecutor.ExecuteWarehouseAdminCommandAsync(createViewCommand, cancellationToken);
            
            var extraField = new ExtraFieldDto(table.Id, GetColumnFieldDto(idField));

            messages.Report(
                UserInformation.AddingMissingPrimaryKey,
                new Dictionary<string, string> { ["Field"] = extraField.Field.Id.Value, ["Table"] = table.Id, ["View"] = newViewName });

            // Mapping the table id to the new copy makes later steps query the keyed version
            // instead of the source table.
            tableFqns[table.Id] = newViewName;
            extraFields.Add(extraField);
        }
        
        // The sequence is dropped only after every copy has been created, because each copy's key
        // column calls nextval on it.
        await queryExecutor.ExecuteWarehouseAdminCommandAsync(new DropSequence(sequenceName), cancellationToken);
        
        // The returned details keep the earlier extra fields and add the new keys to ExtraFields,
        // ExistingFields and DatabaseColumns. Each new key column is recorded with the Number type
        // under its own table.
        var newQmDetails = context.QmDetailsDto with {
        TableFqns = tableFqns,
        ExtraFields = [.. context.QmDetailsDto.GetExtraFields(), .. extraFields],

        ExistingFields = context.QmDetailsDto.GetExistingColumns(application)
            .Concat(extraFields.Select(f => f.DbId)).ToHashSet(),
        
        DatabaseColumns = context.QmDetailsDto.MergeDatabaseColumns(
            extraFields,
            x => x.Table,
            x => new DatabaseColumnDto(x.Field.Column, x.Field.Id, ColumnDataType.Number)) };

        return newQmDetails;
    }
}
