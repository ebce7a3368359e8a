/*
 * Presents a hierarchy tree, whose dictionary keys serve as row indexes, as a table that is read
 * one selected row at a time. A layout function yields pairs of column metadata and value getters.
 * The table constructor runs it without a factory and keeps only the getters, while
 * NewResultColumns runs it with a factory and keeps only the metadata, so for the same settings
 * both come out in the same order. Callers set SelectedRowIndex, which looks up the node, and then
 * call GetValue for each column, which runs the matching getter against that node.
 * HierarchyStructureRow holds one raw node record and can reformat its name into slash-separated
 * segments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Wellano.Extractors.Conversion;

namespace Wellano.Extractors.Common
{
    /// <summary>
    /// Parent-child form of the hierarchy table: each row is one tree node with its own, parent,
    /// first-child and next-sibling ids, its text and its validity dates, plus a link id and a row
    /// number when the settings enable them.
    /// </summary>
    public class HierarchyParentChildResult : HierarchyResultTable
    {
        /// <summary>
        /// Yields the columns in output order. With a null factory every `factory?.` call gives
        /// null metadata, so only the getter lambdas matter. Nine columns are always yielded, and
        /// eleven when EnableLinkAndRowColumn is set.
        /// </summary>
        private static IEnumerable<HierarchyResultColumn> ColumnLayout(IHierarchyDefinitionSettings settings, ColumnFactory? factory = null)
        {
            // The checked casts throw OverflowException for an id above int.MaxValue, such as
            // 3000000000, instead of producing a negative number.
            yield return new HierarchyResultColumn(factory?.Int(
                name: "NodeID",
                description: "Id of the Node",
                isKeyNumber: false
                ), result => checked((int)result.SelectedRow.Id));

            yield return new HierarchyResultColumn(factory?.Int(
                name: "ParentNodeID",
                description: "Id of the parent Node",
                isKeyNumber: false
                ), ((HierarchyResultTable result) => checked((int)result.SelectedRow.ParentId)));

            yield return new HierarchyResultColumn(factory?.Int(
                name: "FirstChildNodeID",
                description: "Id of the first child Node",
                isKeyNumber: false
                ), ((HierarchyResultTable result) => checked((int)result.SelectedRow.ChildId)));

            yield return new HierarchyResultColumn(factory?.Int(
                name: "NextNodeID",
                description: "Id of the next sibling Node",
                isKeyNumber: false
                ), ((HierarchyResultTable result) => checked((int)result.SelectedRow.NextId)));

            // Suppressed name columns are still yielded, which keeps the getter positions aligned
            // with the metadata; only the suppress flag changes.
            yield return new HierarchyResultColumn(factory?.String(
                name: "InfoObjectName",
                description: "Name of the Node's InfoObject",
                maxLength: 30,
                suppress: !settings.EnableLinkAndRowColumn
                ), ((HierarchyResultTable result) => result.SelectedRow.InfoObject));

            yield return new HierarchyResultColumn(factory?.String(
                name: "NodeName",
                description: "Name of the Node",
                maxLength: 1333,
                suppress: !settings.EnableLinkAndRowColumn
                ), ((HierarchyResultTable result) => result.SelectedRow.Name));

            yield return new HierarchyResultColumn(factory?.String(
                name: "NodeText",
                description: "Description text of the Node",
                maxLength: 1333,
                suppress: false
                ), ((HierarchyResultTable result) => result.SelectedRow.TextOrName(settings.FetchesText)));

            yield return new HierarchyResultColumn(factory?.Date(
                name: "DateFrom",
                description: "Date the Node is valid from"
                ), ((HierarchyResultTable result) => result.SelectedRow.DateFrom));

            yield return new HierarchyResultColumn(factory?.Date(
                name: "DateTo",
                description: "Date the Node is valid to"
                ), ((HierarchyResultTable result) => result.SelectedRow.DateTo));

            // Stopping here drops Link and Row from both the getters and the metadata, so
            // ColumnsCount falls from eleven to nine.
            if (!settings.EnableLinkAndRowColumn)
            {
                yield break;
            }

            yield return new HierarchyResultColumn(factory?.Int(
                name: "Link",
                description: "What Node this Node is linking to",
                isKeyNumber: false
                ), ((HierarchyResultTable result) => checked((int)result.SelectedRow.LinkSourceId)));

            // Reports a one-based row number: selected index 0 becomes 1, and index 41 becomes 42.
            yield return new HierarchyResultColumn(factory?.Int(
                name: "Row",
                description: "The Row Number of this Node",
                isKeyNumber: true
                ), ((HierarchyResultTable result) => result.SelectedRowIndex is {} n ? checked(n + 1) : null));
        }

        /// <summary>
        /// Metadata-only path: it builds a factory from the converter and prefix and discards the
        /// getters.
        /// </summary>
        public static IEnumerable<ResultColumn> NewResultColumns(ColumnNameConverter converter, IHierarchyDefinitionSettings settings, string prefix)
            => GetResultColumns(converter: converter, settings: settings, prefix: prefix, columnLayout: ColumnLayout);

        /// <summary>
        /// Tied to the getter array, so the range check in GetValue follows the settings used at
        /// construction.
        /// </summary>
        public override int ColumnsCount => ExtractionValueGetters.Length;

        /// <summary>
        /// Load the result table from a structure table.
        /// </summary>
        /// <param name="tree">The hierarchy nodes.</param>
        /// <param name="settings">The selected output columns.</param>
        /// <param name="maxRows">The maximum number of rows to read (null for unlimited).</param>
        public HierarchyParentChildResult(
            IReadOnlyDictionary<uint, HierarchyTreeNode> tree, IHierarchyDefinitionSettings settings,
            uint? maxRows = null
            ) : this(
            columns: ColumnLayout,
            settings: settings,
            tree: tree,
            maxRows: maxRows
            )
        { }

        /// <summary>
        /// The copy shares the same tree dictionary and settings but starts with no row selected,
        /// so SelectedRowIndex must be set again on it before reading values.
        /// </summary>
        public override IResultTable ShallowCopy()
        {
            return new HierarchyParentChildResult(this);
        }

        private HierarchyParentChildResult(HierarchyParentChildResult template) : this(
            columns: ColumnLayout,
            settings: template.Settings,
            tree: template.Tree,
            maxRows: template.MaxRows
            )
        { }

        /// <summary>
        /// Protected so a subclass can supply its own layout function while reusing the row-count
        /// logic below.
        /// </summary>
        protected HierarchyParentChildResult(
            Func<IHierarchyDefinitionSettings, ColumnFactory?, IEnumerable<HierarchyResultColumn>> columns,
            IHierarchyDefinitionSettings settings, IReadOnlyDictionary<uint, HierarchyTreeNode> tree,
            uint? maxRows
            ) : base(
            columns: columns,
            settings: settings,
            tree: tree,
            maxRows: maxRows
            )
        {
            long tableRowCount = Tree.Count;
            long? requestedRowsCount = checked((long?)MaxRows);
            // Lifted comparison: when MaxRows is null the comparison is false and the whole tree
            // is used. For example, a tree of 100 nodes gives 10 rows with MaxRows 10, and 100
            // rows with MaxRows 200 or null.
            RowsCount = (tableRowCount > requestedRowsCount) ?
                checked((int)MaxRows!.Value) :
                Tree.Count;
        }
    }

    /// <summary>
    /// Pairs a column's metadata with the function that reads its value from the table's current
    /// row; Metadata is null when the layout ran without a factory.
    /// </summary>
    public record HierarchyResultColumn(ResultColumn Metadata, Func<HierarchyResultTable, object?> Value);

    /// <summary>
    /// Holds the current selection over a tree keyed by row index. SelectedRow is only meaningful
    /// after SelectedRowIndex has been set to a non-null value.
    /// </summary>
    public abstract class HierarchyResultTable : IResultTable
    {
        protected readonly IHierarchyDefinitionSettings Settings;

        /// <summary>
        ///  The delegates determining the table layout.<br/>
        ///  These get selected from the <see cref="IHierarchyDefinitionSettings"/> by <see cref="HierarchyParentChildResult.ColumnLayout"/>.
        /// </summary>
        protected readonly Func<HierarchyResultTable, object?>[] ExtractionValueGetters;
        /// <summary>
        /// Backing field for SelectedRowIndex; null means no row is selected, and GetValue then
        /// refuses to read.
        /// </summary>
        protected int? selectedRowIndex = null;
        protected readonly IReadOnlyDictionary<uint, HierarchyTreeNode> Tree;
        protected readonly uint? MaxRows;
        public abstract int ColumnsCount { get; }
        public abstract IResultTable ShallowCopy();
        public HierarchyTreeNode SelectedRow { get; protected set; }
        /// <summary>
        /// Null when no row is selected, because SelectedRow is then null.
        /// </summary>
        public HierarchyTreeNode? ParentRow => SelectedRow?.Parent;
        public int RowsCount { get; protected set; }

        public int? SelectedRowIndex
        {
            get => selectedRowIndex;
            set
            {
                // Clearing goes through a virtual hook so that subclasses can reset their own
                // state as well.
                if (value == null)
                {
                    SetSelectedRowIndexToNull();
                    return;
                }
                // Valid range is 0 to RowsCount - 1. With MaxRows 10, index 10 is rejected even if
                // the tree holds that key.
                if (value < 0 || value >= RowsCount)
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Invalid Row Index.");
                SetSelectedRowIndexToValue(value.Value);
            }
        }

        public virtual object? GetValue(int columnIndex)
        {
            if (SelectedRowIndex == null)
                throw new InvalidOperationException("No row selected.");
            if (columnIndex < 0 || columnIndex >= ColumnsCount)
                throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex, "Invalid HierarchyResultColumn Index.");
            // The index is already bounded by ColumnsCount, which equals the getter count here.
            // The getter receives this table and reads SelectedRow.
            if (columnIndex < ExtractionValueGetters.Length)
                return ExtractionValueGetters[columnIndex](this);
            throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex, null);
        }

        protected HierarchyResultTable(
            Func<IHierarchyDefinitionSettings, ColumnFactory?, IEnumerable<HierarchyResultColumn>> columns,
            IHierarchyDefinitionSettings settings,
            IReadOnlyDictionary<uint, HierarchyTreeNode> tree,
            uint? maxRows
            )
        {
            Tree = tree;
            MaxRows = maxRows;
            // Passes null for the factory, so no metadata is built and only the getters survive.
            ExtractionValueGetters = columns(settings, null).Select(column => column.Value).ToArray();
            Settings = settings;
        }

        /// <summary>
        /// Builds a table with no getters, so the base GetValue finds no getter for any column
        /// index.
        /// </summary>
        protected HierarchyResultTable(IHierarchyDefinitionSettings settings, IReadOnlyDictionary<uint, HierarchyTreeNode> tree, uint? maxRows)
        {
            MaxRows = maxRows;
            Tree = tree;
            ExtractionValueGetters = Array.Empty<Func<HierarchyResultTable, object?>>();
            Settings = settings;
        }

        /// <summary>
        /// Uses the same layout and the same settings as the table constructor, so the metadata
        /// sequence lines up index by index with ExtractionValueGetters.
        /// </summary>
        protected static IEnumerable<ResultColumn> GetResultColumns(
            ColumnNameConverter converter,
            IHierarchyDefinitionSettings settings,
            string prefix,
            Func<IHierarchyDefinitionSettings, ColumnFactory?, IEnumerable<HierarchyResultColumn>> columnLayout
            ) => columnLayout(settings, new ColumnFactory(converter, prefix)).Select(column => column.Metadata);

        protected virtual void SetSelectedRowIndexToNull()
        {
            // Null-forgiving assignment: SelectedRow is declared non-nullable but is null whenever
            // no row is selected.
            SelectedRow = null!;
            selectedRowIndex = null;
        }

        private void SetSelectedRowIndexToValue(int value)
        {
            try
            {
                DoSetSelectedRowIndexToValue(value);
            }
            catch (KeyNotFoundException e)
            {
                // Collects keys strictly within five of the requested index (index 10 lists keys 6
                // through 14) to show which neighbouring rows exist. The uint keys and int bounds
                // are compared as long, so a small index such as 2 still works with a negative
                // lower bound.
                var neighbours = from it in Tree
                                 where it.Key > value - 5 && it.Key < value + 5
                                 select $"{it.Key} -> (Id: {it.Value.Id}, Parent: {it.Value.ParentId}, Child: {it.Value.ChildId}, Next: {it.Value.NextId}, Name: {it.Value.Name})";
                var neighbourString = string.Join("\r\n", neighbours);
                // Wraps the missing-key error with the row count and the nearby entries, and keeps
                // the original exception as the inner exception.
                throw new AggregateException(
                    $"Error trying to access row index {value} in Hierarchy Tree (row count {Tree.Count}). Nearby tree contents:\r\n{neighbourString}",
                    e
                );
            }
        }

        /// <summary>
        /// Keys of Tree are taken as zero-based row indexes; a gap in the keys surfaces as the
        /// KeyNotFoundException handled above.
        /// </summary>
        protected virtual void DoSetSelectedRowIndexToValue(int value)
        {
            selectedRowIndex = value;
            // The checked cast cannot fail here, because the setter has already rejected negative
            // indexes.
            SelectedRow = Tree[checked((uint)selectedRowIndex.Value)];
        }
    }

    /// <summary>
    /// One raw structure record of a hierarchy node. Ids of 0 stand for none, which IsRootNode and
    /// IsLeaf rely on.
    /// </summary>
    public sealed record HierarchyStructureRow
    {
        public uint NodeId { get; }
        public uint ParentId { get; }
        public uint ChildId { get; set; }
        public uint NextId { get; set; }
        public string InfoObjectName { get; }
        public string NodeName { get; private set; }
        public string NodeText { get; set; } // Might get assigned later
        public string DateFrom { get; }
        public string DateTo { get; }
        public DateTime? ValidFrom { get; }
        public DateTime? ValidTo { get; }
        public uint LinkSourceId { get; set; }
        public bool IsLink { get; set; }
        public bool IsInterval { get; }
        public string IntervalFrom { get; }
        public string IntervalTo { get; }
        public bool IsRootNode => ParentId == 0;
        public bool IsLeaf => ChildId == 0;

        public HierarchyStructureRow(
            uint nodeId, uint parentId, uint childId, uint nextId,
            string nodeName, string nodeText,
            string infoObjectName, string dateFrom, string dateTo,
            uint linkSourceId = 0, bool isInterval = false,
            string intervalFrom = "", string intervalTo = ""
            )
        {
            NodeId = nodeId;
            ParentId = parentId;
            ChildId = childId;
            NextId = nextId;
            InfoObjectName = infoObjectName;
            NodeName = nodeName;
            NodeText = nodeText;
            DateFrom = dateFrom;
            DateTo = dateTo;
            LinkSourceId = linkSourceId;
            // IsLink starts out derived from a non-zero link source, but both properties can be
            // set independently afterwards.
            IsLink = linkSourceId != 0;
            IsInterval = isInterval;
            IntervalFrom = intervalFrom;
            IntervalTo = intervalTo;

            // Dates are expected as eight digits in year-month-day order. An empty or malformed
            // string, such as "00000000", leaves ValidFrom or ValidTo null while the raw strings
            // are kept.
            if (DateTime.TryParseExact(DateFrom, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime))
                ValidFrom = dateTime;
            if (DateTime.TryParseExact(DateTo, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                ValidTo = dateTime;
        }

        /// <summary>
        /// Reformats NodeName in place. nameElementLengths gives the character count of each
        /// segment; the last entry's value is never read, and everything after the earlier segments
        /// goes into the last one.
        /// </summary>
        public void ConvertNodeNameIfNecessary(in IReadOnlyList<uint> nameElementLengths)
        {
            if (InfoObjectName.Equals("0HIER_NODE", StringComparison.Ordinal))
            {
                // no conversion - keep name as-is...
                return;
            }

            if (nameElementLengths.Count <= 1)
            {
                // With at most one segment the name only loses its leading zeros: "000123" becomes
                // "123", and "000" becomes empty.
                NodeName = NodeName.TrimStart('0');
                return;
            }

            if (NodeName.Length == 0)
            {
                return;
            }

            // Example with lengths [2, 3, 4]: "AB00C0120" becomes "AB/00C/120".
            NodeName = new string(ConvertNodeName(NodeName, nameElementLengths).ToArray());
        }

        /// <summary>
        /// Walks the name once and emits a '/' each time the current segment reaches its length.
        /// Once the second-to-last boundary is passed, the rest goes unsplit into the last segment
        /// with its leading zeros dropped. A name ending exactly at a boundary before the last
        /// segment ends with a '/', so "AB" with [2, 3] gives "AB/".
        /// </summary>
        private static IEnumerable<char> ConvertNodeName(string nodeName, IReadOnlyList<uint> nameElementLengths)
        {
            var elementIndex = 0;
            uint currentElementCounter = 0;
            var thisIsTheLastElement = false;
            var weAreSkippingZeros = true;
            foreach (var nodeNameChar in nodeName)
            {
                // Only zeros before the first non-zero character of the last segment are skipped;
                // later zeros are kept, as in "0120" becoming "120".
                if (thisIsTheLastElement && weAreSkippingZeros && nodeNameChar == '0')
                {
                    // skip loose zeros at the end
                    continue;
                }

                if (thisIsTheLastElement && nodeNameChar != '0')
                {
                    weAreSkippingZeros = false;
                }

                yield return nodeNameChar;

                // The last segment has no length limit, so no further separators are emitted.
                if (thisIsTheLastElement)
                {
                    continue;
                }

                ++currentElementCounter;

                if (currentElementCounter >= nameElementLengths[elementIndex])
                {
                    yield return '/';
                    currentElementCounter = 0;

                    ++elementIndex;
                    // With two lengths the last segment begins after the first boundary, since
                    // Count - 1 is 1.
                    if (elementIndex == nameElementLengths.Count - 1)
                    {
                        thisIsTheLastElement = true;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the constructor's parameter order rather than the property order, and leaves out
        /// the derived ValidFrom, ValidTo and IsLink.
        /// </summary>
        public void Deconstruct(
            out uint NodeId, out uint ParentId, out uint ChildId, out uint NextId,
            out string NodeName, out string NodeText,
            out string InfoObjectName, out string DateFrom, out string DateTo,
            out uint LinkSourceId, out bool IsInterval,
            out string IntervalFrom, out string IntervalTo
            )
        {
            NodeId = this.NodeId;
            ParentId = this.ParentId;
            ChildId = this.ChildId;
            NextId = this.NextId;
            NodeName = this.NodeName;
            NodeText = this.NodeText;
            InfoObjectName = this.InfoObjectName;
            DateFrom = this.DateFrom;
            DateTo = this.DateTo;
            LinkSourceId = this.LinkSourceId;
            IsInterval = this.IsInterval;
            IntervalFrom = this.IntervalFrom;
            IntervalTo = this.IntervalTo;
        }
    }
}
