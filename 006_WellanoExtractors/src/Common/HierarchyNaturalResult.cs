/*
 * Turns a hierarchy tree into a flat table with one row per node. The node's path from the root
 * fills the level columns, followed by its InfoObject, name, text, validity dates and, if enabled,
 * Link and Row numbers. NewResultColumns declares the columns, and GetValue must return values in
 * the same order, offset from LevelColumnsCount. Selecting a row looks up the tree node, walks its
 * parents and caches the level strings in levelColumnValues; clearing the selection empties that
 * cache.
 */
using Wellano.Extractors.Conversion;

namespace Wellano.Extractors.Common
{
    public class HierarchyNaturalResult : HierarchyResultTable
    {
        public static IEnumerable<ResultColumn> NewResultColumns(ColumnNameConverter converter, IHierarchyDefinitionSettings settings, string prefix)
        {
            var makeColumn = new ColumnFactory(converter, prefix);
            // Each level's name column comes before its text column (Level0, LevelText0, Level1,
            // LevelText1), which is the order CreateLevelColumnValues writes.
            for (var i = 0; i < settings.NaturalSettings.LevelCount; i++)
            {
                yield return makeColumn.String($"Level{i}", "Name of the level", 1333, false);
                if (settings.NaturalSettings.LevelTexts)
                    yield return makeColumn.String($"LevelText{i}", "Description text of the level", 1333, false);
            }
            yield return makeColumn.String("InfoObjectName", "Name of the node's InfoObject", 30, !settings.EnableLinkAndRowColumn);
            yield return makeColumn.String("NodeName", "Name of the node", 1333, !settings.EnableLinkAndRowColumn);
            yield return makeColumn.String("NodeText", "Description text of the node", 1333, false);
            yield return makeColumn.Date("DateFrom", "Date the node is valid from");
            yield return makeColumn.Date("DateTo", "Date the node is valid to");
            if (!settings.EnableLinkAndRowColumn)
                yield break;
            yield return makeColumn.Int("Link", "What Row this Node is linking to", false);
            yield return makeColumn.Int("Row", "The Row Number of this Node", true);
        }

        /// <summary>
        /// Must match NewResultColumns: 5 fixed columns, plus Link and Row when enabled. Example:
        /// LevelCount 10 with LevelTexts gives 20 level columns, so 27 columns in all, or 25
        /// without Link and Row.
        /// </summary>
        public override int ColumnsCount => checked((int)this.LevelColumnsCount + (this.Settings.EnableLinkAndRowColumn ? 7 : 5));
        public HierarchyNaturalResult(IReadOnlyDictionary<uint, HierarchyTreeNode> tree,
            IHierarchyDefinitionSettings settings, uint? maxRows = null)
            : base(settings, tree, maxRows)
        {
            // With zero levels the table has no rows. When MaxRows is null the lifted comparison
            // is false, so the row count stays uncapped.
            RowsCount = Levels == 0 ? 0 : Tree.Count;
            if (RowsCount > MaxRows)
                RowsCount = checked((int)MaxRows.Value);
        }
        public override object GetValue(int columnIndex)
        {
            if (!this.selectedRowIndex.HasValue)
                throw new InvalidOperationException("No row selected.");
            if (columnIndex < 0 || columnIndex >= this.ColumnsCount)
                throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex, "Invalid Column Index.");

            if (columnIndex < this.LevelColumnsCount)
                return levelColumnValues[columnIndex];
            if (columnIndex == this.LevelColumnsCount)
                return this.SelectedRow!.InfoObject;
            if (columnIndex == this.LevelColumnsCount + 1)
                return this.GetNodeNameValue(this.SelectedRow!.Row)!;
            if (columnIndex == this.LevelColumnsCount + 2)
                return this.GetTextOrNameFromSelectedRow();
            if (columnIndex == this.LevelColumnsCount + 3)
                return this.SelectedRow!.DateFrom;
            if (columnIndex == this.LevelColumnsCount + 4)
                return this.SelectedRow!.DateTo;
            // Link is the 1-based row number of the node this row links to. It is 0 when the row
            // is not a link or LeavesOnly is set.
            if (columnIndex == this.LevelColumnsCount + 5)
                return this.SelectedRow!.IsLink && !this.LeavesOnly
                    ? checked((int)this.SelectedRow.LinkSource!.RowIndex + 1)
                    : 0;
            if (columnIndex == this.LevelColumnsCount + 6)
                return this.SelectedRowIndex.HasValue
                    ? this.SelectedRowIndex.Value + 1
                    : default(int?);
            throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex, null);
        }
        protected virtual string GetTextOrNameFromSelectedRow() => this.SelectedRow!.TextOrName(this.Settings.FetchesText);

        public override IResultTable ShallowCopy() => new HierarchyNaturalResult(this);

        /// <summary>
        /// SelectedRow must be set before the path walk, because GetAllNodesFromRootToCurrentNode
        /// starts from it. The tree is keyed by row index, and a negative index fails the checked
        /// cast.
        /// </summary>
        protected override void DoSetSelectedRowIndexToValue(int value)
        {
            this.selectedRowIndex = value;
            this.SelectedRow = this.Tree[checked((uint)value)];
            levelColumnValues = CreateLevelColumnValues(GetAllNodesFromRootToCurrentNode());
        }

        protected override void SetSelectedRowIndexToNull()
        {
            base.SetSelectedRowIndexToNull();
            levelColumnValues = Array.Empty<string>();
        }

        /// <summary>
        /// Pops the path root-first and writes a name, plus a text when LevelTexts is set, for each
        /// level. Paths deeper than LevelCount lose their lowest nodes. Example: LevelCount 4, no
        /// texts, path Root &gt; A &gt; B gives Root, A, B, B with FillEmptyLevels, otherwise Root,
        /// A, B and an empty string.
        /// </summary>
        private string[] CreateLevelColumnValues(Stack<HierarchyStructureRow> allNodes)
        {
            var writeTo = 0;
            HierarchyStructureRow? lastNode = null;
            var columnValues = new string[this.LevelColumnsCount];
            while (writeTo < this.LevelColumnsCount)
            {
                var nextNode = (allNodes.Count > 0)
                    ? allNodes.Pop()
                    : this.FillEmptyLevels
                        ? lastNode
                        : null;
                lastNode = nextNode;

                columnValues[writeTo++] = GetNodeNameValue(nextNode);
                if (LevelTexts)
                    columnValues[writeTo++] = GetNodeTextValue(nextNode);
            }

            return columnValues;
        }

        protected virtual string GetNodeNameValue(HierarchyStructureRow? node) => node?.NodeName ?? string.Empty;

        protected virtual string GetNodeTextValue(HierarchyStructureRow? node) => node?.NodeText ?? string.Empty;

        /// <summary>
        /// Pushes the selected node and then each ancestor, so the root ends on top and is popped
        /// first.
        /// </summary>
        private Stack<HierarchyStructureRow> GetAllNodesFromRootToCurrentNode()
        {
            var allNodes = new Stack<HierarchyStructureRow>();
            var currentNode = this.SelectedRow;
            for (; currentNode is not null; currentNode = currentNode.Parent)
                allNodes.Push(currentNode.Row);
            return allNodes;
        }

        /// <summary>
        /// Used by ShallowCopy. The copy shares settings and tree and takes the row count, but its
        /// level cache stays empty until it selects a row.
        /// </summary>
        private HierarchyNaturalResult(HierarchyNaturalResult template) : base(template.Settings, template.Tree, template.MaxRows)
        {
            this.RowsCount = template.RowsCount;
        }

        private uint Levels => this.Settings.NaturalSettings.LevelCount;
        private uint LevelColumnsCount => this.Levels * (uint)(LevelTexts ? 2 : 1);
        private bool LeavesOnly => this.Settings.NaturalSettings.LeavesOnly;
        private bool LevelTexts => this.Settings.NaturalSettings.LevelTexts;
        private bool FillEmptyLevels => this.Settings.NaturalSettings.FillEmptyLevels;
        private string[] levelColumnValues = Array.Empty<string>();
    }
}
