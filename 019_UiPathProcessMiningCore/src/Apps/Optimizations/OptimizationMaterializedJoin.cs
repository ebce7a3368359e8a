/*
 * Swaps a group of original tables in a query's table set for a single materialized join table.
 * The debugger shows the replacement id followed by the originals joined with " x ".
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace UiPath.ProcessMining.Core.Apps.Optimizations
{
    [DebuggerDisplay("{DebugString()}")]
    public class OptimizationMaterializedJoin : OptimizationBase, IOptimization
    {
        public OptimizationMaterializedJoin(List<Table> originals, MaterializedJoinTable replacement)
        {
            this.Originals = originals;
            this.Replacement = replacement;
        }

        public List<Table> Originals { get; init; }
        public MaterializedJoinTable Replacement { get; init; }

        public string DebugString()
        {
            return $"{this.Replacement.Id} ({string.Join(" x ", this.Originals.Select(table => table.Id))})";
        }

        /// <summary>
        /// The swap happens when the set holds every original, or holds at least two and the
        /// pre-optimization set held all. Example: originals {A,B,C} with tables {A,B,D} give {D,
        /// replacement} if the earlier set held A, B and C. Otherwise the same set instance is
        /// returned.
        /// </summary>
        public override ISet<Table> OptimizeTables(ISet<Table> tables, ISet<Table> tablesBeforeOptimizations)
        {
            if (tables.IsSupersetOf(this.Originals)
                || (tables.Intersect(this.Originals).Count() >= 2 && tablesBeforeOptimizations.IsSupersetOf(this.Originals)))
                return tables.Except(this.Originals).Concat(new[] { this.Replacement }).ToHashSet();
            else
                return tables;
        }
    }
}
