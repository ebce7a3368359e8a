using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Apps;

public static partial class TableDtoExtensions
{
    /// <summary>
    /// Builds the model tables of an app. A table whose name is not in existingTableNames is deleted
    /// from the data model. It reads from the warehouse table the materialization maps it to, else a
    /// process's event log table from the process miner's input table, else its own name. Event tables
    /// of the data model become events input tables, each process's event log table a mined event log
    /// table, and tables that hold the process miner's transitions are flagged as transitions tables.
    /// Fields the materialization added to a table (once per id) replace the app's fields of the same
    /// id. A column field exists when the materialization recorded its column and takes that column's
    /// database type; it is a user configured primary key when the data model names its column as the
    /// key.
    /// References and calculated fields resolve against the tables built here.
    /// </summary>
    public static List<Table> CreateTablesFromDtos(this HashSet<TableDto> tables, AppModelDetails details,
        ISet<string> existingTableNames, IReadOnlyCollection<MultiProcessTables> multiProcessTables)
    {
        var materialization = details.MaterializationDetails;
        var fqns = materialization.GetTableFqns();
        var dataModel = materialization.DataModel ?? details.UserDataModelDto;
        var transitionsTables = multiProcessTables.Select(p => p.Transitions).Append(new ProcessTables().Transitions).ToHashSet();
        var created = new List<Table>();
        var resolver = AppObjectResolver.FromTables(created);

        foreach (var dto in tables)
        {
            var process = multiProcessTables.FirstOrDefault(p => p.EventLogTableName == dto.Id);
            var fqn = fqns.TryGetValue(dto.Id, out var mapped) ? mapped : process?.EventLogTableFqn ?? dto.Id;
            var deleted = !existingTableNames.Contains(dto.Id);
            var attributes = transitionsTables.Contains(dto.Id) || transitionsTables.Contains(fqn) ? TableAttributes.TransitionsTable : TableAttributes.None;
            var modelTable = dataModel?.Tables.FirstOrDefault(t => t.Name == dto.Id);
            Table table = modelTable is DataModelEventDto events
                ? new EventsTable(dto.Id, fqn, deleted, events, attributes | TableAttributes.EventsInputTable | TableAttributes.UnionPartTable, dto.Display)
                : process is not null
                    ? new MinedEventLogTable(dto.Id, fqn, deleted, attributes | TableAttributes.EventLogTable, dto.Display, process.ProcessId)
                    : new Table(dto.Id, fqn, deleted, attributes, dto.Display);

            var existingColumns = materialization.GetExistingColumns(dto);
            foreach (var field in dto.Fields.Override(f => f.Id, materialization.GetExtraFields(dto).DistinctBy(f => f.Id).ToList<FieldDto>()))
            {
                var column = (field as ColumnFieldDto)?.Column;
                table.AddField(IField.FromDto(field, table,
                    column is null || existingColumns.Contains($"{dto.Id}.{column}"),
                    details.RestrictedFieldIds.Contains(field.Id),
                    column is not null && column == modelTable?.PrimaryKey,
                    column is { } c ? materialization.GetDatabaseColumnType(dto.Id, c) : field.DataKind.RepresentativeDatabaseType(),
                    resolver));
            }

            created.Add(table);
        }

        return created;
    }
}
