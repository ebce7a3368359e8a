/*
 * Bundles lookup delegates for fields, tables, processes and per-process tables behind
 * IAppObjectResolver, and can build one over an in-memory table collection.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record AppObjectResolver(
    TryGetFieldFunc TryGetField,
    TryGetTableFunc TryGetTable,
    TryGetProcessFunc? TryGetProcessById = null,
    Func<ProcessId?, IProcessTables>? ProcessTablesFactory = null) : IAppObjectResolver
{
    /// <summary>
    /// Throws on access, not at construction, when no process lookup was given; FromTables never
    /// gives one.
    /// </summary>
    public TryGetProcessFunc TryGetProcess =>
        TryGetProcessById ?? throw new InvalidOperationException("ProcessById resolver is not set");

    /// <summary>
    /// Without a factory, each call returns a new ProcessTables, whatever the process id.
    /// </summary>
    public Func<ProcessId?, IProcessTables> GetProcessTables =>
        ProcessTablesFactory ?? (_ => new ProcessTables());

    public static AppObjectResolver FromTables(ICollection<Table> tables) =>
        new(
            (FieldId id, [NotNullWhen(true)] out IField? field) =>
            {
                // Tables are scanned in collection order, so a field id found in several tables
                // resolves to the first.
                foreach (var table in tables) if (table.Fields.TryGetValue(id, out field)) return true;
                field = null;
                return false;
            },
            (string id, [NotNullWhen(true)] out Table? table) =>
            {
                table = tables.FirstOrDefault(t => t.Id == id);
                return table != null;
            });
}
