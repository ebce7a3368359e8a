/*
 * Flattens a hierarchy tree into one row per node. Each row lists the node's and its parent's ids,
 * names and InfoObjects, the node's text and dates, and, if enabled, Link and Row numbers.
 * ColumnLayout yields both the column definitions and the value getters: with a factory it builds
 * definitions, without one they are null and only the getters count. The base constructor and
 * GetResultColumns both take ColumnLayout, which keeps columns and values in the same order.
 */
using Wellano.Extractors.Conversion;

namespace Wellano.Extractors.Common
{
    public sealed class HierarchyParentChildNamesResult : HierarchyResultTable
    {
        private static IEnumerable<HierarchyResultColumn> ColumnLayout(IHierarchyDefinitionSettings settings, ColumnFactory? factory = null)
        {
            // Ids go through a checked cast, so an id above int.MaxValue throws OverflowException
            // instead of wrapping to a negative number.
            yield return new(factory?.Int("NodeID", "Id of the Node", false),
                (result) => checked((int)result.SelectedRow!.Id));
            yield return new(factory?.String("NodeName", "Name of the Node", 1333, !settings.EnableLinkAndRowColumn),
                (result) => result.SelectedRow!.Name);
            yield return new(factory?.String("NodeText", "Description text of the Node", 1333, false),
                (result) => result.SelectedRow!.TextOrName(settings.FetchesText));
            yield return new(factory?.Int("ParentNodeID", "Id of the parent Node", false),
                (result) => checked((int)result.SelectedRow!.ParentId));
            // A node with no parent row gets empty strings for the parent name and the parent
            // InfoObject.
            yield return new(factory?.String("ParentNodeName", "Name of the parent Node", 1333, false),
                (result) => result.ParentRow?.Name ?? string.Empty);
            yield return new(factory?.String("InfoObjectName", "Name of the Node's InfoObject", 30, !settings.EnableLinkAndRowColumn),
                (result) => result.SelectedRow!.InfoObject);
            yield return new(factory?.String("ParentInfoObjectName", "Name of the Node's parent's InfoObject", 30, false),
                (result) => result.ParentRow?.InfoObject ?? string.Empty);
            yield return new(factory?.Date("DateFrom", "Date the Node is valid from"),
                (result) => result.SelectedRow!.DateFrom);
            yield return new(factory?.Date("DateTo", "Date the Node is valid to"),
                (result) => result.SelectedRow!.DateTo);
            if (!settings.EnableLinkAndRowColumn)
                yield break;
            yield return new(factory?.Int("Link", "What Node this Node is linking to", false),
                (result) => checked((int)result.SelectedRow!.LinkSourceId));
            // Row is the selected index made 1-based, so index 0 reports 1.
            yield return new(factory?.Int("Row", "The Row Number of this Node", true),
                (result) => result.SelectedRowIndex.HasValue
                    ? result.SelectedRowIndex.Value + 1
                    : default(int?));
        }
        public static IEnumerable<ResultColumn> NewResultColumns(ColumnNameConverter converter, IHierarchyDefinitionSettings settings, string prefix)
            => GetResultColumns(converter, settings, prefix, ColumnLayout);
        /// <summary>
        /// Counts the getters built from ColumnLayout: 9, or 11 with the link and row columns.
        /// </summary>
        public override int ColumnsCount => this.ExtractionValueGetters!.Length;
        public HierarchyParentChildNamesResult(IReadOnlyDictionary<uint, HierarchyTreeNode> tree,
            IHierarchyDefinitionSettings settings, uint? maxRows = null)
            : base(ColumnLayout, settings, tree, maxRows)
        {
            // Unlike the natural layout, every tree node gives a row whatever the level settings
            // are. A null MaxRows leaves the count uncapped.
            RowsCount = tree.Count;
            if (RowsCount > MaxRows)
                RowsCount = checked((int)MaxRows.Value);
        }
        public override IResultTable ShallowCopy() => new HierarchyParentChildNamesResult(this);
        private HierarchyParentChildNamesResult(HierarchyParentChildNamesResult template) : base(ColumnLayout, template.Settings, template.Tree, template.MaxRows)
        {
            RowsCount = template.RowsCount;
            if (RowsCount > MaxRows)
                RowsCount = checked((int)MaxRows.Value);
        }
    }
}
