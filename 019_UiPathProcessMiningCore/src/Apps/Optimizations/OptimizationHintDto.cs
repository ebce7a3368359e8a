/*
 * Define the JSON shapes of optimization hints and turn them into optimization models for a loaded
 * app model. The abstract record is read polymorphically through its Type property, and each
 * subtype's ToModel resolves its stored names against that app model. The materialized-join hint
 * looks up each original table by id and builds a joined replacement table from them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JsonSubTypes;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Apps.Optimizations;

/// <summary>
/// JsonSubtypes uses the "Type" value to pick the concrete record; ReplaceIdWithInternalIdField and
/// OptimizeToIntColumn both map to OptimizationStringToNumberDto.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "Type")]
[JsonSubtypes.KnownSubType(typeof(OptimizationHintReplaceCountDistinctWithSumDto), OptimizationType.ReplaceCountDistinctWithSum)]
[JsonSubtypes.KnownSubType(typeof(OptimizationHintMaterializedJoinsDto), OptimizationType.MaterializedJoin)]
[JsonSubtypes.KnownSubType(typeof(OptimizationStringToNumberDto), OptimizationType.ReplaceIdWithInternalIdField)]
[JsonSubtypes.KnownSubType(typeof(OptimizationStringToNumberDto), OptimizationType.OptimizeToIntColumn)]
[JsonSubtypes.KnownSubType(typeof(OptimizationReplacePrecomputedCalculatedFieldDto), OptimizationType.ReplacePrecomputedCalculatedField)]
public abstract record OptimizationHintDto
{
    public abstract OptimizationType Type { get; }

    public abstract IOptimization ToModel(AppModel application);
}

[DebuggerDisplay("{DebugString()}")]
public record OptimizationHintMaterializedJoinsDto : OptimizationHintDto
{
    public override OptimizationType Type => OptimizationType.MaterializedJoin;
    public List<string> Originals { get; set; } = new List<string>();
    public string Replacement { get; set; } = string.Empty;

    public string DebugString()
    {
        // For example, Replacement "J" with Originals ["A","B"] shows "J (A x B)".
        return $"{Replacement} ({string.Join(" x ", Originals)})";
    }

    public override OptimizationMaterializedJoin ToModel(AppModel application)
    {
        // The first id missing from application.Tables throws a table-not-found error; ToList runs
        // every lookup right away.
        var originals = Originals.Select(id =>
        {
            if (application.Tables.TryGetValue(id, out var table)) return table;
            throw new ProcessAppModelTableNotFoundException(id);
        }).ToList();

        // An empty Originals passes the lookup above silently, so only this check rejects it,
        // naming the replacement.
        if (Originals.Count == 0)
            throw new BadProcessAppModelException(ErrorMessageKeys.OptimizationOriginalsEmpty,
                new Dictionary<string, string>() { { "replacement", Replacement } });

        var materializedJoin = new MaterializedJoinTable(Replacement, originals, application.Resolver);

        return new OptimizationMaterializedJoin(originals, materializedJoin);
    }
}
