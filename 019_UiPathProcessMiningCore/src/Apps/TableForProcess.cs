/*
 * Defines table types tied to an optional process, and lets event tables translate between their
 * own columns and shared union column names. `TableForProcess` stores the process id, and
 * `MinedEventLogTable` and `UnionPartTable` pass their arguments through to it. `UnionPartTable`
 * maps each column to itself in both directions. `EventsTable` overrides both mappings using two
 * dictionaries that its constructor fills from the event DTO's configured columns.
 */
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Apps;

public class TableForProcess : Table
{
    public ProcessId? Process { get; }

    public TableForProcess(string id, string fqn, bool isDeletedFromDataModel, TableAttributes attributes = TableAttributes.None, string? display = null, ProcessId? forProcess = null)
        : base(id, fqn, isDeletedFromDataModel, attributes, display) => Process = forProcess;
}

public class MinedEventLogTable : TableForProcess
{
    public MinedEventLogTable(string id, string fqn, bool isDeletedFromDataModel, TableAttributes attributes = TableAttributes.None, string? display = null, ProcessId? forProcess = null)
        : base(id, fqn, isDeletedFromDataModel, attributes, display, forProcess)
    {
    }
}

public class UnionPartTable : TableForProcess
{
    public UnionPartTable(string id, string fqn, bool isDeletedFromDataModel, TableAttributes attributes = TableAttributes.None, string? display = null, ProcessId? forProcess = null)
        : base(id, fqn, isDeletedFromDataModel, attributes, display: display, forProcess: forProcess)
    {
    }

    /// <summary>
    /// Default mapping for union parts with no aliases: the column keeps its own id in the union.
    /// </summary>
    public virtual ColumnId GetMatchingUnionColumn(ColumnId column) => column;

    public virtual ColumnId GetEventsColumnFromUnionColumn(ColumnId column) => column;
}

public class EventsTable : UnionPartTable
{
    public DataModelEventDto Dto { get; }
    
    /// <summary>
    /// Forward and reverse maps are only written together in AddAlias, so a column looked up in one
    /// map can normally be found again in the other.
    /// </summary>
    private readonly Dictionary<ColumnId, ColumnId> _unionAliasForField = new();
    private readonly Dictionary<ColumnId, ColumnId> _originalFieldFromUnionField = new();

    public EventsTable(string id, string fqn, bool isDeletedFromDataModel, DataModelEventDto dataModelTableDto, TableAttributes attributes = TableAttributes.None, string? display = null, ProcessId? forProcess = null)
        : base(id, fqn, isDeletedFromDataModel, attributes, display: display, forProcess: forProcess)
    {
        // Each optional role column in the DTO gets a fixed union name, and unset roles add no
        // entry. If two roles share one column, say Start and End, the later call wins in the
        // forward map (Start), while both union names map back to that column.
        AddAlias(dataModelTableDto.ActivityColumn, "Activity");
        AddAlias(dataModelTableDto.EndColumn, "End");
        AddAlias(dataModelTableDto.StartColumn, "Start");
        AddAlias(dataModelTableDto.UserColumn, "User");
        AddAlias(dataModelTableDto.AutomatedColumn, "Automated");
        AddAlias(dataModelTableDto.OrderColumn, "Order");
        AddAlias(dataModelTableDto.ProcessingTimeColumn, "ProcessingTime");
        AddAlias(dataModelTableDto.EventCostColumn, "EventCost");
        AddAlias(dataModelTableDto.ParentEventIdColumn, "ParentEventId");
        this.Dto = dataModelTableDto;
    }

    public override ColumnId GetMatchingUnionColumn(ColumnId column) => _unionAliasForField.TryGetValue(column, column);
    public override ColumnId GetEventsColumnFromUnionColumn(ColumnId column) => _originalFieldFromUnionField.TryGetValue(column, column);

    private void AddAlias(ColumnId? column, string newColumnName)
    {
        if (column == null) return;
        // The union id is the role name with the internal prefix applied, so every events table
        // uses the same union name for the same role.
        var newColumnIdInUnion = new ColumnId(QueryConstants.KnownInternalPrefixed(newColumnName));
        _unionAliasForField[column.Value] = newColumnIdInUnion;
        _originalFieldFromUnionField[newColumnIdInUnion] = column.Value;
    }
}
