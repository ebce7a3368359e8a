/*
 * Holds an app's tables, fields, processes, metrics and optimizations, with every field indexed by
 * id so that lookups and the resolver can find it. Tables come in through AddTable, which also
 * registers each table's fields and rejects a repeated table id or a field id already taken. The
 * TryGet methods and a process-tables factory, whose behavior depends on SupportsMultiProcess, are
 * wired into an AppObjectResolver. SpecialFields and IsObjectTable read Processes.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Apps.DataModel;

namespace UiPath.ProcessMining.Core.Apps;

public class AppModel : IAppModel
{
    public int SchemaVersion { get; init; }
    public Dictionary<FieldId, IField> Fields { get; } = new();
    public Dictionary<string, Table> Tables { get; } = new();
    public TableGraph TableGraph { get; set; } = new TableGraph();
    public IList<MetricDto> Metrics { get; } = new List<MetricDto>();
    public IngestionVersionSet IngestionVersion { get; init; } = IngestionVersionSet.InitialVersion;
    public IList<IOptimization> Optimizations { get; } = new List<IOptimization>();
    public IReadOnlyCollection<IField> SpecialFields
    {
        get
        {
            var specialFields = new List<IField>();
            // Per process, collects the case id, event id, activity, end and transition node
            // fields; OfType drops the nulls left when Transitions is null. No dedup is done, so a
            // field shared by two processes appears twice.
            specialFields.AddRange(
                from p in Processes
                from @field in new[]
                {
                    p.CaseIdentifier,
                    p.EventLog.EventId,
                    p.EventLog.Activity,
                    p.EventLog.End,
                    p.Transitions?.FromNodeId,
                    p.Transitions?.ToNodeId
                }.OfType<IField>()
                select @field);
            return specialFields.AsReadOnly();
        }
    }

    public List<IProcessDefinition> Processes { get; } = new();
    public CombineOrFilter? CombinedRuleFilters { get; set; }
    /// <summary>
    /// A new resolver is built on each get, bound to this instance's methods, so it sees tables and
    /// processes added later.
    /// </summary>
    public IAppObjectResolver Resolver => new AppObjectResolver(TryGetField, TryGetTable, TryGetProcessById, ProcessTablesFactory);
    public bool SupportsMultiProcess { get; init; } = false;
    public TagsAccessor GetTags { get; set; } = null!;
    public DueDatesAccessor GetDueDates { get; set; } = null!;

    /// <summary>
    /// Single-process apps ignore the id and get fresh ProcessTables; multi-process apps must pass
    /// an id.
    /// </summary>
    public Func<ProcessId?, IProcessTables> ProcessTablesFactory => SupportsMultiProcess == false
        ? (_) => new ProcessTables()
        : (processId) =>
        {
            if (processId == null)
            {
                throw new BadRequestException(ErrorMessageKeys.ProcessIdRequired);
            }
            return new MultiProcessTables(processId.Value);
        }; 

    public DataModelDto? DataModel { get; init; } = null;

    public Dictionary<FieldId, ColumnField> ColumnFields()
    {
        return Fields
            .Where(kv => kv.Value is ColumnField)
            .ToDictionary(kv => kv.Key, kv => (ColumnField)kv.Value);
    }

    public AppModel AddTable(Table table)
    {
        // If a field clash throws later, the table and any fields already added from it stay
        // registered.
        if (!Tables.TryAdd(table.Id, table))
            throw new BadProcessAppModelException(ErrorMessageKeys.DuplicateTables, ("id", table.Id));

        foreach (var (id, field) in table.Fields)
        {
            if (!Fields.TryAdd(id, field))
            {
                // The message names the table that already owns the field via Fields[id].Table.
                throw new BadProcessAppModelException(ErrorMessageKeys.FieldInMultipleTables,
                    ("id", id.Value), ("table1", table.Id), ("table2", Fields[id].Table.Id));
            }
        }

        return this;
    }

    public bool TryGetField(FieldId id, [NotNullWhen(true)] out IField? field) => Fields.TryGetValue(id, out field);
    public bool TryGetTable(string id, [NotNullWhen(true)] out Table? table) => Tables.TryGetValue(id, out table);
    /// <summary>
    /// A null id matches the first process; returns false when no process matches or the list is
    /// empty.
    /// </summary>
    public bool TryGetProcessById(ProcessId? id, [NotNullWhen(true)] out IProcessDefinition? process) =>
        (process = Processes.FirstOrDefault(p => !id.HasValue || p.Id == id.Value)) != null;

    public bool IsObjectTable(Table table)
    {
        if (SupportsMultiProcess && DataModel is not null)
        {
            return DataModel.ContainsTable(table, Resolver);
        }

        // For Multi-process reg apps, the first process should contain the case identifier
        else
            return table == Processes.First().CaseIdentifier.Table;
    }
}
