/*
 * Looks up fields, tables and process definitions through delegate properties that each
 * implementer supplies. The default methods call the matching try-delegate and throw a not-found
 * exception when it returns false. Field and table names are checked first, but process ids are
 * not.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Model.Queries;

public interface IAppObjectResolver
{
    public TryGetFieldFunc TryGetField { get; }

    public TryGetTableFunc TryGetTable { get; }

    public TryGetProcessFunc TryGetProcess { get; }

    public Func<ProcessId?, IProcessTables> GetProcessTables { get; }
    public IField GetField(FieldId id)
    {
        id.Value.CheckValidColumnIdentifier();
        return TryGetField(id, out var field)
            ? field
            : throw new ProcessAppModelFieldNotFoundException(id);
    }

    public Table GetTable(string table)
    {
        table.CheckValidIdentifier();
        return TryGetTable(table, out var tableModel)
            ? tableModel
            : throw new ProcessAppModelTableNotFoundException(table);
    }

    /// <summary>
    /// A null processId is passed on to TryGetProcess as is, with no identifier check.
    /// </summary>
    public IProcessDefinition GetProcess(ProcessId? processId)
    {
        return TryGetProcess(processId, out var process)
            ? process
            : throw new ProcessNotFoundException(processId);
    }
}
