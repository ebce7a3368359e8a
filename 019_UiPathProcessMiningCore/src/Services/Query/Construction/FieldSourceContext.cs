/*
 * Immutable record that carries the app model, table graph, processes, optimizations, filters, a
 * process-tables factory and two mode flags together as one value, and exposes typed views over
 * the optimization list.
 */
using System.Collections;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Filters;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public record FieldSourceContext(
    AppModel AppModel,
    TableGraph TableGraph,
    ICollection<IProcessDefinition> Processes,
    IEnumerable<IOptimization> Optimizations,
    IngestionVersionSet IngestionVersion,
    ProcessCroppingFilter ProcessCropping,
    Filter CombinedRuleFilters,
    Func<ProcessId?, IProcessTables> ProcessTablesFactory,
    IList<IReadOnlyCollection<Filter>> Filters,
    bool IsProcessGraph,
    bool IsConformance)
{
    /// <summary>
    /// OfType is deferred, so every enumeration re-scans Optimizations and yields only
    /// materialized-join entries.
    /// </summary>
    public IEnumerable<OptimizationMaterializedJoin> MaterializedJoins => Optimizations.OfType<OptimizationMaterializedJoin>();

    /// <summary>
    /// Same deferred filtering as MaterializedJoins, keeping only precomputed calculated-field
    /// replacements.
    /// </summary>
    public IEnumerable<OptimizationReplacePrecomputedCalculatedField> PreCalculatedFields => Optimizations.OfType<OptimizationReplacePrecomputedCalculatedField>();
}
