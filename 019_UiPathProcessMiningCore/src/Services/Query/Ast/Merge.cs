namespace UiPath.ProcessMining.Core.Services.Query.Ast;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents a MERGE operation in SQL that combines insert, update, and delete operations
/// into a single statement based on matching conditions between source and target tables.
/// </summary>
/// <param name="MergeInto">The target table for the merge operation</param>
/// <param name="MergeUsing">The source data for the merge operation</param>
/// <param name="SearchCondition">The ON clause that defines how to match rows between source and target</param>
/// <param name="WhenMatched">Actions to perform when rows match between source and target</param>
/// <param name="WhenNotMatchedByTarget">Actions to perform when source rows don't match any target rows (INSERT)</param>
/// <param name="WhenNotMatchedBySource">Actions to perform when target rows don't match any source rows (DELETE)</param>
public record Merge(
    MergeInto MergeInto,
    MergeUsing MergeUsing,
    MergeOnSearchCondition SearchCondition,
    IReadOnlyCollection<MergeWhenMatchedThen> WhenMatched,
    MergeWhenNotMatchedByTargetThen? WhenNotMatchedByTarget = null,
    MergeWhenNotMatchedBySourceThen? WhenNotMatchedBySource = null)
    : Node, IStatement
{
    /// <inheritdoc />
    public override SqlFragment ToSql() =>
        $"""

                     MERGE {MergeInto}
                     {MergeUsing}
                     {SearchCondition}
                     {SqlFragment.Join(" ", WhenMatched)}
                     {WhenNotMatchedByTarget}
                     {WhenNotMatchedBySource};
         """;

    /// <inheritdoc />
    public override INode HandleNode(Func<INode, INode> vf)
    {
        // Becomes true only when a child comes back as a different object. When it stays false, vf
        // gets this same instance, so an unchanged subtree keeps its identity and nothing is
        // allocated.
        var anyNewNodes = false;

        var newMergeInto = MergeInto;
        // Children are rewritten in declaration order: into, using, ON condition, each matched
        // clause, then the two not-matched clauses. Every child is finished before vf sees this
        // node.
        if (MergeInto != null)
        {
            newMergeInto = (MergeInto)MergeInto.HandleNode(vf);
            anyNewNodes = anyNewNodes || newMergeInto != MergeInto;
        }

        var newMergeUsing = MergeUsing;
        if (MergeUsing != null)
        {
            newMergeUsing = (MergeUsing)MergeUsing.HandleNode(vf);
            anyNewNodes = anyNewNodes || newMergeUsing != MergeUsing;
        }

        var newSearchCondition = SearchCondition;
        if (SearchCondition != null)
        {
            newSearchCondition = (MergeOnSearchCondition)SearchCondition.HandleNode(vf);
            anyNewNodes = anyNewNodes || newSearchCondition != SearchCondition;
        }

        // NOTE: Type isn't preserved - so must convert to List<MergeWhenMatchedThen>
        var newWhenMatched = WhenMatched.Select(x => (MergeWhenMatchedThen)x.HandleNode(vf)).ToList();
        // SequenceEqual compares elements in order using Equals, not reference identity. Select
        // maps one to one, so the count never changes here.
        anyNewNodes = anyNewNodes || !newWhenMatched.SequenceEqual(WhenMatched);

        var newWhenNotMatchedByTarget = WhenNotMatchedByTarget;
        if (WhenNotMatchedByTarget != null)
        {
            newWhenNotMatchedByTarget = (MergeWhenNotMatchedByTargetThen)WhenNotMatchedByTarget.HandleNode(vf);
            anyNewNodes = anyNewNodes || newWhenNotMatchedByTarget != WhenNotMatchedByTarget;
        }

        var newWhenNotMatchedBySource = WhenNotMatchedBySource;
        if (WhenNotMatchedBySource != null)
        {
            newWhenNotMatchedBySource = (MergeWhenNotMatchedBySourceThen)WhenNotMatchedBySource.HandleNode(vf);
            anyNewNodes = anyNewNodes || newWhenNotMatchedBySource != WhenNotMatchedBySource;
        }

        // vf runs last, on either the rebuilt node or this one, which makes the rewrite bottom-up.
        // Its result may be any INode, not necessarily a Merge.
        return vf(
            anyNewNodes
                ? new Merge(
                    newMergeInto,
                    newMergeUsing,
                    newSearchCondition,
                    newWhenMatched,
                    newWhenNotMatchedByTarget,
                    newWhenNotMatchedBySource)
                : this);
    }
}
