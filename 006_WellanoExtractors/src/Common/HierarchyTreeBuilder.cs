/*
 * Builds a linked tree of hierarchy nodes from flat rows and returns every placed node keyed by
 * its depth-first row position. FromData runs the steps in a fixed order. Rows are read in one
 * pass and linked to parent and siblings in whichever order they arrive. Link nodes then receive
 * copies of their source's subtree. Broken or expired references are repaired, and row indices are
 * numbered from the first top-level node. The builder's lookup maps are only needed while
 * building, so the last step clears them and keeps only the result dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
	/// <summary>
	/// Builds a TREE structure from the extracted Data.
	/// </summary>
	public sealed class HierarchyTreeBuilder
	{
		private readonly LogWithSource logger;
		private readonly DateTime today;

		/// <summary>
		/// Highest node Id read so far; CopyAsLinkingChildBelowNode increments it, so copied link
		/// nodes get Ids above every row Id and cannot collide in NodesById.
		/// </summary>
		internal uint LargestNodeIdSoFar = 0;
		internal readonly Dictionary<uint, HierarchyTreeNode> NodesById;
		/// <summary>
		/// Keyed by the NextId of a node already read, so a node arriving later finds its
		/// predecessor by its own Id; Add throws if two rows name the same NextId.
		/// </summary>
		private readonly Dictionary<uint, HierarchyTreeNode> previousSiblingOfNodeId;
		/// <summary>
		/// Parent Id mapped to children (by Id) whose parent row has not been read yet; PlaceNode
		/// empties an entry once that parent arrives.
		/// </summary>
		private readonly Dictionary<uint, Dictionary<uint, HierarchyTreeNode>> orphanage;
		private readonly Dictionary<uint, HierarchyTreeNode> nodesByRowIndex;

		private readonly List<HierarchyTreeNode> linkNodes;

		/// <summary>
		/// The first node of the top-level sibling chain; CalculateRowIndices starts numbering
		/// here, and FixExpiredNodes may move it to the next sibling.
		/// </summary>
		private HierarchyTreeNode? firstNode;

		/// <summary>
		/// When true, only leaf nodes get an entry in the result and advance the row counter.
		/// </summary>
		private bool onlyLeafs = false;

		private HierarchyTreeBuilder(
			ILog logger,
			DateTime today)
		{
			this.logger = new LogWithSource(ref logger, nameof(HierarchyTreeBuilder));

			NodesById = new();
			previousSiblingOfNodeId = new();
			orphanage = new();
			nodesByRowIndex = new();
			linkNodes = new();

			this.today = today;
		}

		/// <summary>
		/// Creates a Tree structure from the given <paramref name="dataRows"/>.
		/// </summary>
		/// <param name="dataRows">The rows to build the tree from.</param>
		/// <param name="logger">The logger instance to write Debug messages to.</param>
		/// <returns>
		/// A Dictionary of Row-Index to Hierarchy-Node.
		/// To access the first Node in a Datapart, use the <see cref="HierarchyTreeNode.Parent"/> property: <code>result[1].Parent;</code>
		/// </returns>
		public static IReadOnlyDictionary<uint, HierarchyTreeNode> FromData(
			IEnumerable<HierarchyStructureRow> dataRows,
			DateTime today,
			ILog logger,
			bool leafsOnly = false,
			uint? maxLevels = null)
		{
			var builder = new HierarchyTreeBuilder(logger, today) { onlyLeafs = leafsOnly };

			// The steps depend on each other: link copies need the finished tree, the fixes need
			// the copies in NodesById, and numbering needs the repaired sibling chains.
			builder.CreateTreeNodes(dataRows);
			builder.ResolveLinkNodes();
			builder.FixTreeStructureInconsistencies();
			builder.CalculateRowIndices(maxLevels);
			builder.ClearReferencesAndTemporaryVariables();

			return builder.nodesByRowIndex;
		}

		#region Tree Structure Identification

		private void CreateTreeNodes(IEnumerable<HierarchyStructureRow> rows)
		{
			LogDebug("Creating Hierarchy Tree nodes...");

			foreach (var row in rows)
			{
				var node = new HierarchyTreeNode(row);

				// The first row read with ParentId 0 is taken as a top-level node; the loop below
				// walks back to the head of its chain.
				if (firstNode == null && node.ParentId == 0)
				{
					firstNode = node;
				}

				if (node.IsLink)
				{
					linkNodes.Add(node);
				}

				PlaceNode(node);
			}

			// Rows are unsorted, so the first top-level row read may not be the chain head;
			// walking PreviousSibling reaches it, assuming the sibling links form no cycle.
			while (firstNode?.PreviousSibling != null)
			{
				firstNode = firstNode.PreviousSibling;
			}
		}

		private void PlaceNode(HierarchyTreeNode node)
		{
			if (node.Id > LargestNodeIdSoFar)
			{
				LargestNodeIdSoFar = node.Id;
			}

			// A duplicate node Id makes Dictionary.Add throw, so each Id must appear once in the
			// rows.
			NodesById.Add(node.Id, node);

			if (node.NextId != 0)
			{
				previousSiblingOfNodeId.Add(node.NextId, node);
			}

			if (node.ParentId != 0 && !NodesById.ContainsKey(node.ParentId))
			{
				// Unfortunately, the nodes are not sorted: Child nodes appear BEFORE their parents.
				// So we assume that a node WITH a parentId tends point to a parent which was not read (YET).
				// So we store it temporarily in the Orphanage:
				StoreOrphanedChildWithItsSiblings(node);
			}

			// Links are made from whichever side arrives second: this lookup finds a next sibling
			// read earlier, and the one below finds a predecessor whose NextId named this node.
			if (HasNextSiblingOf(node, out var nextSibling))
			{
				node.NextSibling = nextSibling;
				nextSibling.PreviousSibling = node;
			}

			if (HasPreviousSiblingOf(node, out var previousSibling))
			{
				node.PreviousSibling = previousSibling;
				previousSibling.NextSibling = node;
			}

			// A parent read earlier adopts the node now; otherwise the node already sits in the
			// orphanage, so exactly one of the two paths attaches it.
			if (HasParentOf(node, out var parent))
			{
				parent.PlaceChild(node);
			}

			if (!HasChildrenOf(node))
			{
				return;
			}

			// Children read before this node are adopted in orphanage enumeration order, which
			// sets their arrival indices.
			foreach (var child in orphanage[node.Id])
			{
				node.PlaceChild(child.Value);
			}

			orphanage.Remove(node.Id);
		}

		private void ResolveLinkNodes()
		{
			LogDebug("Resolving link nodes...");

			foreach (var linkNode in linkNodes)
			{
				// Link sources are looked up by LinkSourceId among all nodes, including copies
				// made for earlier link nodes in this loop.
				if (!NodesById.TryGetValue(linkNode.LinkSourceId, out var nodeToCopy))
				{
					// A link whose source is not found is skipped; the remaining link nodes are
					// still resolved.
					continue;
				}

				for (var child = nodeToCopy.FirstChild; child != null; child = child.NextSibling)
				{
					child.CopyAsLinkingChildBelowNode(linkNode, this);
				}

				// The row's ChildId is set to the first copied child, or 0 when the source had no
				// children.
				linkNode.Row.ChildId = linkNode.FirstChild?.Id ?? (uint)0;
				linkNode.LinkSource = nodeToCopy;
			}
		}

		#endregion

		#region Tree Structure Inconsistency Checking and Fixing

		private void FixTreeStructureInconsistencies()
		{
			LogDebug("Checking consistency of Hierarchy Tree...");

			// For each node, the fixes run in this order: FixMissingChildren clears a ChildId with
			// no children before FixBadFirstChildIdReference looks for a replacement, and
			// FixNextSiblingIdForLastChild runs last so it only clears NextId where no sibling was
			// attached.
			foreach (var node in NodesById.Select(pair => pair.Value))
			{
				FixExpiredNodes(node);
				FixMissingChildren(node);

				FixBadFirstChildIdReference(node);

				FixBadFirstChildInstanceReference(node);

				FixLinkInconsistenciesInChildrenOfNode(node);

				FixNextSiblingIdForLastChild(node);
			}
		}

		/// <summary>
		/// Validity is checked along the parent chain, so a node under an expired ancestor also
		/// counts as expired; the node is unlinked from the sibling chain or from its parent
		/// according to its position.
		/// </summary>
		private void FixExpiredNodes(HierarchyTreeNode node)
		{
			if (node.BranchIsValidToday(today))
			{
				return;
			}

			// Case 1: an expired first top-level node hands the start position to its next
			// sibling, so numbering skips it.
			if (ReferenceEquals(firstNode, node) &&
				node.Parent == null &&
				node.NextSibling != null)
			{
				// Nr 1

				LogDebug($"First node {node.Id} is not valid today, but does have a next sibling. Updating next sibling node {node.NextSibling.Id} to be the first node...");

				firstNode			  = node.NextSibling;
				node.NextSibling.PreviousSibling = null;
				node.Row.NextId       = 0;
				node.NextSibling      = null;

				return;
			}

			// Case 2: an expired last sibling is cut off after its predecessor, and its Parent is
			// cleared as well.
			if (node.NextSibling == null &&
				node.PreviousSibling != null)
			{
				// Nr 2

				LogDebug($"Node {node.Id} is not valid today and does not have a next sibling. Updating previous sibling node {node.PreviousSibling.Id} to skip this node...");

				node.PreviousSibling.NextSibling = null;
				node.PreviousSibling.Row.NextId  = 0;
				node.PreviousSibling			 = null;
				node.Parent						 = null;

				return;
			}

			// Case 3: an expired middle sibling is bypassed; e.g. chain 4 -> 7 -> 9 with 7 expired
			// becomes 4 -> 9, with node 4's NextId set to 9.
			if (node.NextSibling != null &&
				node.PreviousSibling != null)
			{
				// Nr 3

				LogDebug($"Node {node.Id} is not valid today. Updating previous sibling node {node.PreviousSibling.Id} and next sibling node {node.NextSibling.Id} to skip this node...");

				node.PreviousSibling.Row.NextId   = node.NextSibling.Id;
				node.PreviousSibling.NextSibling  = node.NextSibling;
				node.NextSibling.PreviousSibling  = node.PreviousSibling;
				node.Row.NextId                   = 0;
				node.NextSibling                  = null;
				node.PreviousSibling              = null;

				return;
			}

			// Case 4: an expired first child with a next sibling makes that sibling the parent's
			// first child.
			if (node.NextSibling		!= null	&&
				node.PreviousSibling	== null &&
				node.Parent				!= null)
			{
				// Nr 4

				LogDebug($"Node {node.Id} is not valid today, but does have a next sibling. Updating parent node {node.Parent.Id} to use next sibling node {node.NextSibling.Id} as first child to skip this node...");

				node.Parent				.FirstChild				   = node.NextSibling;
				node.Parent				.Row.ChildId			   = node.NextSibling.Id;
				node.NextSibling		.PreviousSibling		   = null;
				node.Row				.NextId					   = 0;
				node.NextSibling										= null;

				return;
			}

			// Case 5: an expired only child leaves the parent with no first child and ChildId 0.
			if (node.NextSibling		== null &&
				node.Parent				!= null &&
				ReferenceEquals(node.Parent.FirstChild, node))
			{
				// Nr 5

				LogDebug($"Node {node.Id} is not valid today and does not have siblings. Updating parent node {node.Parent.Id} to be 'child-less' to skip this node...");

				node.Parent.FirstChild		= null;
				node.Parent.Row.ChildId		= 0;

				return;
			}

			// Other positions, such as an expired top-level node that is not firstNode, are only
			// logged.
			LogDebug($"Node {node.Id} is not valid today but no action was performed. Parent: {node.Parent?.Id}, previous sibling: {node.PreviousSibling?.Id},  next sibling: {node.NextSibling?.Id}");
		}

		private void FixNextSiblingIdForLastChild(HierarchyTreeNode node)
		{
			if (node.NextSibling != null)
			{
				return;
			}

			// NextId 0 marks the last sibling; a non-zero NextId with no attached sibling means
			// the referenced row was never read.
			if (node.NextId == 0)
			{
				// We are the last child.
				return;
			}

			LogDebug($"Node {node.Id}'s next Sibling {node.NextId} was not found. " +
					 $"Assuming that this Node is the last Sibling.");

			node.Row.NextId = 0;
		}

		/// <summary>
		/// Runs when children were adopted but none matched ChildId; the child that arrived first
		/// becomes the first child.
		/// </summary>
		private void FixBadFirstChildInstanceReference(HierarchyTreeNode node)
		{
			if (node.FirstChild != null)
			{
				return;
			}

			if (node.Children.Count == 0)
			{
				return;
			}

			var keyOfChildThatArrivedFirst = node.ChildOrderOfArrivalToIds[0];

			node.FirstChild = node.Children[keyOfChildThatArrivedFirst];
			node.Row.ChildId = node.FirstChild.Id;

			LogDebug($"The first child Node of Node {node.Id} was not retrieved. Using Node {node.ChildId} instead.");
		}

		/// <summary>
		/// Runs when ChildId names a node that is not among the children; the first child found
		/// without a previous sibling is used, in dictionary enumeration order, and nothing changes
		/// if every child has one.
		/// </summary>
		private void FixBadFirstChildIdReference(HierarchyTreeNode node)
		{
			if (node.ChildId == 0)
			{
				return;
			}

			if (node.Children.ContainsKey(node.ChildId))
			{
				// All OK :)
				return;
			}

			// Try fallback: use the first child which has no preceding sibling
			foreach (var child in node.Children)
			{
				if (child.Value.PreviousSibling == null)
				{
					LogDebug($"Node {node.Id} referenced a child Node {node.ChildId} that was not retrieved. " +
							 $"Using Node {child.Key} as first child instead.");

					node.Row.ChildId	= child.Key;
					node.FirstChild		= child.Value;

					return;
				}
			}
		}

		private void FixMissingChildren(HierarchyTreeNode node)
		{
			if (node.ChildId == 0)
			{
				return;
			}

			if (node.Children.Count > 0)
			{
				return;
			}

			LogDebug($"Node {node.Id} referenced a Child Node {node.ChildId} but no Child Nodes were retrieved.");

			// Clearing ChildId lets the later first-child fixes skip this node.
			node.Row.ChildId = 0; // This Node has no valid Children, reset its ChildId
		}

		/// <summary>
		/// Walks the sibling chain from FirstChild, repairing NextId values that point outside the
		/// parent's children and syncing NextId with the sibling actually attached.
		/// </summary>
		private void FixLinkInconsistenciesInChildrenOfNode(HierarchyTreeNode parent)
		{
			for (var child = parent.FirstChild; child != null;)
			{
				if (child.NextSibling == null				&&
					child.NextId != 0						&&
					!parent.Children.ContainsKey(child.NextId))
				{
					FixMissingNextSiblingOfNode(parent, child);

					child = child.NextSibling;

					continue;
				}

				// The object link decides the order; the row's NextId is rewritten to match it.
				if (child.NextSibling != null &&
					child.NextId != child.NextSibling.Id)
				{
					LogDebug($"Child Node {child.Id} of Node {parent.Id} references a next sibling Node {child.NextId} " +
							 $"which does not match its current next sibling Node {child.NextSibling.Id}.");

					child.Row.NextId = child.NextSibling.Id;
				}

				child = child.NextSibling;
			}
		}

		/// <summary>
		/// Chooses a replacement next sibling from arrival order; e.g. children arrived as 5, 9, 7
		/// and child 9 (index 1) lost its next sibling, so 7 (index 2) is used.
		/// </summary>
		private void FixMissingNextSiblingOfNode(HierarchyTreeNode parent, HierarchyTreeNode child)
		{
			// Is this the last encountered sibling?
			// If NO, there should be a sibling who has a NextSibling that is not yet set:
			var arrivalIndexOfChild = parent.ChildIdsToOrderOfArrival[child.Id];

			if (arrivalIndexOfChild < parent.Children.Count - 1)
			{
				// Yes, there is more children!
				child.NextSibling = parent.Children[parent.ChildOrderOfArrivalToIds[arrivalIndexOfChild + 1]];

				LogDebug($"Child Node {child.Id} of Node {parent.Id} references a next sibling Node {child.NextId} that was not retrieved." +
						 $"Using {child.NextSibling?.Id} instead.");

				child.Row.NextId				= child.NextSibling.Id;
				child.NextSibling.PreviousSibling   = child;
			}
			else
			{
				// OK, this IS the last encountered sibling (or however it ended up here).
				// We assume that the missing NextSibling still exists, and that the only link is missing from
				// the source database table:

				var previousToLastSibling = parent.Children.Values.FirstOrDefault(node =>
					node.PreviousSibling == null &&
					node.Id != child.Id			 &&
					node.Id != parent.ChildId);

				// The chosen node is a chain head other than the parent's first child, so splicing
				// it in after this child joins two separate chains.
				if (previousToLastSibling != null)
				{
					child.NextSibling	= previousToLastSibling;

					LogDebug($"Child Node {child.Id} of Node {parent.Id} references a next sibling Node {child.NextId} that was not retrieved." +
							 $"Using {child.NextSibling?.Id} instead.");

					child.Row.NextId	= child.NextSibling.Id;

					previousToLastSibling.PreviousSibling = child;
				}
				else
				{
					// No "previousToLastSiblings" left? Looks like this is the ultimate last child.
					LogDebug($"Child Node {child.Id} of Node {parent.Id} references a next sibling Node {child.NextId} that was not retrieved." +
							 "No suitable replacement was found. Assuming this is the last Node in this chain.");

					// With no candidate left, this child ends the chain.
					child.Row.NextId = 0;
				}
			}
		}

		#endregion

		#region Node Position Calculation

		private void CalculateRowIndices(uint? maxLevels = null)
		{
			LogDebug("Calculating row indices...");

			uint row = 0;

			// Top-level siblings start at level 1; the shared counter starts at 0 and grows
			// depth-first, each parent before its children.
			for (var node = firstNode; node != null; node = node.NextSibling)
			{
				node.CalculateRowIndices(nodesByRowIndex, onlyLeafs, 1, ref row, maxLevels);
			}
		}

		#endregion

		#region Cleanup

		/// <summary>
		/// The returned nodes keep their Parent, FirstChild and sibling links; only the builder's
		/// lookup maps and the first-node reference are released.
		/// </summary>
		private void ClearReferencesAndTemporaryVariables()
		{
			NodesById.Clear();

			linkNodes.Clear();

			firstNode = null;

			orphanage.Clear();

			previousSiblingOfNodeId.Clear();
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Groups orphans by the parent Id they expect, creating the inner map on first use; a
		/// repeated child Id under one parent throws.
		/// </summary>
		private void StoreOrphanedChildWithItsSiblings(HierarchyTreeNode node)
		{
			// Then create an orphan list for this parent ID:
			if (!orphanage.ContainsKey(node.ParentId))
			{
				orphanage.Add(node.ParentId,
							  new Dictionary<uint, HierarchyTreeNode>());
			}

			orphanage[node.ParentId].Add(node.Id, node);
		}

		private bool HasChildrenOf(HierarchyTreeNode node) => orphanage.ContainsKey(node.Id);
		private bool HasParentOf(HierarchyTreeNode node, [MaybeNullWhen(false)]out HierarchyTreeNode parent) =>
			NodesById.TryGetValue(node.ParentId, out parent);

		private bool HasPreviousSiblingOf(HierarchyTreeNode node, [MaybeNullWhen(false)] out HierarchyTreeNode sibling) =>
			previousSiblingOfNodeId.TryGetValue(node.Id, out sibling);

		/// <summary>
		/// A node with NextId 0 only finds a sibling if some row has Id 0.
		/// </summary>
		private bool HasNextSiblingOf(HierarchyTreeNode node, [MaybeNullWhen(false)] out HierarchyTreeNode sibling) =>
			NodesById.TryGetValue(node.NextId, out sibling);

		private void LogDebug(string message) => logger.Debug($"{message}");

		#endregion
	}
}
