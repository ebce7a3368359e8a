/*
 * Holds one hierarchy row together with object links to its parent, first child and neighbouring
 * siblings. Most properties read through to the row, so rewriting the row's ChildId or NextId
 * changes what ChildId and NextId return. PlaceChild records the order in which children arrive,
 * which the builder uses to repair broken sibling references. Link copying duplicates a subtree
 * under a link node with fresh Ids. CalculateRowIndices then assigns depth-first row positions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Wellano.Extractors.Common
{
	/// <summary>
	/// Represents a Node in the Hierarchy Tree of a Table extraction (<see cref="TableExtractor"/>).
	/// </summary>
	[DebuggerDisplay("Id: {Id}, Parent: {ParentId}, Child: {ChildId}, Next: {NextId}, InfoObject: {InfoObject}, Name: {Name}")]
	public sealed class HierarchyTreeNode
	{
		public HierarchyStructureRow    Row             { get; }

		// These accessors are here to ease readability
		public uint                     Id              => Row.NodeId;
		public uint                     ParentId        => Row.ParentId;
		public uint                     ChildId         => Row.ChildId;
		public uint                     NextId          => Row.NextId;
		public bool                     IsLeaf          => Row.IsLeaf;
		public string                   InfoObject      => Row.InfoObjectName;
		public string                   Text            => Row.NodeText;
		public string                   Name            => Row.NodeName;
		public string                   DateFrom        => Row.DateFrom;
		public string                   DateTo          => Row.DateTo;
		public DateTime?                ValidFrom       => Row.ValidFrom;
		public DateTime?                ValidTo         => Row.ValidTo;


		/// <summary>
		/// Child nodes keyed by Id; this map does not say their order, which comes from FirstChild
		/// and the NextSibling chain.
		/// </summary>
		public Dictionary<uint, HierarchyTreeNode> Children { get; } = new();

		public bool IsLink => Row.IsLink;
		public uint LinkSourceId => Row.LinkSourceId;
		public HierarchyTreeNode? LinkSource { get; internal set; }

		public HierarchyTreeNode? Parent        { get; set; }
		public HierarchyTreeNode? FirstChild    { get; set; }
		public HierarchyTreeNode? NextSibling   { get; set; }
		public HierarchyTreeNode? PreviousSibling   { get; set; }
		public uint RowIndex { get; private set; }

		/// <summary>
		/// Two mirror maps between a child's Id and its zero-based arrival index, filled only by
		/// PlaceChild; link copies are added without them, and CalculateRowIndices clears both.
		/// </summary>
		public readonly Dictionary<uint, uint>  ChildIdsToOrderOfArrival = new();
		public readonly Dictionary<uint, uint>  ChildOrderOfArrivalToIds = new();


		public HierarchyTreeNode(HierarchyStructureRow row) => Row = row;


		public void CalculateRowIndices(
			Dictionary<uint, HierarchyTreeNode> nodesByRowIndex,
			bool onlyLeafs,
			uint level,
			ref uint row,
			uint? maxLevels = null)
		{
			// A lifted comparison with a null maxLevels is false, so no limit applies then; e.g.
			// maxLevels 3 throws on reaching a level-4 node.
			if (level > maxLevels && maxLevels.HasValue)
			{
				throw new InvalidOperationException(
					$"The Hierarchy appears to be at least {level} Levels deep, " +
					$"but only {maxLevels} Levels are configured in Natural Settings. " +
					"This would lead to incomplete or corrupt results. " +
					$"Please increase the Level Count setting to at least {level}.");
			}

			RowIndex = row;

			// A node skipped in leaf-only mode still takes the current row as its RowIndex without
			// consuming it, so it shares the index of the next counted node.
			if (!onlyLeafs || IsLeaf)
			{
				nodesByRowIndex.Add(row, this);

				// checked makes an overflow past uint.MaxValue throw instead of wrapping to 0.
				row = checked(row + 1);
			}

			for (var child = FirstChild; child != null; child = child.NextSibling)
			{
				child.CalculateRowIndices(nodesByRowIndex, onlyLeafs, level + 1, ref row, maxLevels);
			}

			// Release some memory:
			ChildIdsToOrderOfArrival.Clear();
			ChildOrderOfArrivalToIds.Clear();
		}

		public string TextOrName(bool fetchText)
		{
			// Name replaces Text only when Text is empty and fetchText is true; otherwise Text is
			// returned, even if empty.
			if (Text == string.Empty && fetchText)
			{
				return Name;
			}

			return Text;
		}

		public override string ToString() => $"Id={Id},Parent={ParentId},Child={ChildId},Next={NextId},Name={Name}";

		internal void PlaceChild(HierarchyTreeNode newNode)
		{
			// A repeated child Id throws here; arrival index is Count - 1, so the first child gets
			// 0.
			Children.Add(newNode.Id, newNode);
			newNode.Parent = this;

			ChildIdsToOrderOfArrival.Add(newNode.Id, (uint)Children.Count - 1);
			ChildOrderOfArrivalToIds.Add((uint)Children.Count - 1, newNode.Id);

			// The child whose Id matches the row's ChildId becomes FirstChild whenever it arrives.
			if (ChildId == newNode.Id)
			{
				FirstChild = newNode;
			}
		}

		/// <summary>
		/// Creates a copy of this node with a fresh Id under the given parent, appends it to the
		/// parent's child chain, then copies this node's children beneath the copy recursively.
		/// </summary>
		internal void CopyAsLinkingChildBelowNode(HierarchyTreeNode parent, HierarchyTreeBuilder builder)
		{
			var newId = builder.LargestNodeIdSoFar + 1;
			builder.LargestNodeIdSoFar = newId;

			// The copy starts with ChildId and NextId 0; NextId is set when a later copy is
			// appended after it, and ChildId is set once its own children exist.
			var row = new HierarchyStructureRow(
				newId,
				parent.Id,
				0,
				0,
				Row.NodeName,
				Row.NodeText,
				Row.InfoObjectName,
				Row.DateFrom,
				Row.DateTo,
				this.Id,
				isInterval:         Row.IsInterval,
				intervalFrom:       Row.IntervalFrom,
				intervalTo:         Row.IntervalTo)
			{
				IsLink = true
			};

			var copy = new HierarchyTreeNode(row) { Parent = parent };
			parent.Children.Add(copy.Id, copy);
			builder.NodesById.Add(copy.Id, copy);

			copy.LinkSource = this;

			if (parent.FirstChild == null)
			{
				parent.FirstChild = copy;
				parent.Row.ChildId = copy.Id;
			}
			else
			{
				parent.FirstChild.AppendAsLastSibling(copy);
			}

			for (var child = FirstChild; child != null; child = child.NextSibling)
			{
				child.CopyAsLinkingChildBelowNode(copy, builder);
			}

			// Set after recursion because the copy's first child exists only once its children are
			// copied.
			row.ChildId = copy.FirstChild?.Id ?? 0;
		}

		/// <summary>
		/// Walks to the end of the sibling chain and appends the new node; a repeated Id on the way
		/// throws instead of looping forever.
		/// </summary>
		private void AppendAsLastSibling(HierarchyTreeNode newNode)
		{
			var siblingIds = new System.Collections.Generic.HashSet<uint>();
			var current = this;

			while (current.NextSibling != null)
			{
				if (!siblingIds.Contains(current.NextSibling.Id))
				{
					siblingIds.Add(current.NextSibling.Id);
				}
				else
				{
					throw new InvalidOperationException($"Circular Node reference: Next Sibling {current.NextSibling} of Sibling {current} already seen before. Please contact support and provide the Tracing files for a failing run of this extraction.");
				}

				current = current.NextSibling;
			}

			// if same node, don't append
			if (current.Id == newNode.Id)
			{
				return;
			}

			// The row's NextId is updated together with the object link so the two stay in
			// agreement.
			current.NextSibling = newNode;
			current.Row.NextId = newNode.Id;

			newNode.PreviousSibling  = current;
		}

		/// <summary>
		/// True only when this node and every ancestor up the Parent chain are valid on the given
		/// date.
		/// </summary>
		public bool BranchIsValidToday(DateTime today)
		{
			for (var node = this; node != null; node = node.Parent)
			{
				if (!node.IsValidToday(today))
				{
					return false;
				}
			}

			return true;
		}

		public bool IsValidToday(DateTime today)
		{
			// Comparisons with a null ValidFrom or ValidTo are false, so a missing bound does not
			// make the node invalid.
			if (ValidFrom > today)
			{
				return false;
			}

			if (ValidTo < today)
			{
				return false;
			}

			return true;
		}
	}
}
