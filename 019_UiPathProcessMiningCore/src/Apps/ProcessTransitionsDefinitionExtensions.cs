/*
 * Builds ProcessTransitionsDefinition objects, which say where each transition attribute lives,
 * either from a serialized DTO or from a known transitions table, and converts a definition back
 * into the DTO. FromDto first locates the transitions table through
 * GetTransitionsTableFromProcess. Then, like FromTable, it takes the table's primary key as the
 * transition id and asks the resolver for every other column, giving a preferred id, a table id
 * and a standard column name. ToDto keeps only the table id, the node and event field ids and the
 * optional waiting-time id, so every other field is looked up again when the DTO is read back.
 */
using System.Collections.Immutable;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;
using System.ComponentModel.DataAnnotations;
using UiPath.ProcessMining.Core.Utils;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Apps;

public static class ProcessTransitionsDefinitionExtensions
{
    /// <summary>
    /// Returns null when no transitions table can be found, and throws BadProcessAppModelException
    /// when the found table has no primary key. Fields are resolved against the fixed table id
    /// "MINED_TRANSITIONS" rather than the id of the found table. Join-step field ids are built
    /// without a table id, unlike in FromTable.
    /// </summary>
    public static ProcessTransitionsDefinition? FromDto(
        this ProcessTransitionsDefinitionDto dto,
        IField caseId,
        IAppObjectResolver resolver)
    {
        var transitionsTable = GetTransitionsTableFromProcess(dto, resolver);

        if (transitionsTable == null)
        {
            return null;
        }

        // The case link is the first foreign key whose referenced field has the same id as caseId.
        // When there is none, null is passed as the preferred id, and the resolver has only the
        // table and the CASE_ID column to go on.
        var foreignKeyToCase = transitionsTable.ForeignKeys.FirstOrDefault(f => f.Reference.Id == caseId.Id);

        var caseTableId = foreignKeyToCase?.Id;
        var fallbackTableId = "MINED_TRANSITIONS";

        // Node and event ids use GetInternalPmtField with the DTO's ids preferred. ThroughputTime,
        // WaitingTime, ModelOnly, EdgeId, TransitionConformance and the transition sequence
        // indexes use TryGetInternalPmtField, which yields a nullable field. A null first argument
        // leaves only the table and the standard column name.
        return new ProcessTransitionsDefinition(
            TransitionId: transitionsTable.PrimaryKey ?? throw new BadProcessAppModelException(ErrorMessageKeys.MissingPrimaryKey, ("table", transitionsTable.Id)),
            CaseId: resolver.GetInternalPmtField(caseTableId, fallbackTableId, new ColumnId("CASE_ID")),
            FromNodeId: resolver.GetInternalPmtField(dto?.FromNodeId, fallbackTableId, new ColumnId("FROM_NODE_ID")),
            ToNodeId: resolver.GetInternalPmtField(dto?.ToNodeId, fallbackTableId, new ColumnId("TO_NODE_ID")),
            FromMinedEventId: resolver.GetInternalPmtField(dto?.FromEventId, fallbackTableId, new ColumnId("FROM_MINED_EVENT_ID")),
            ToMinedEventId: resolver.GetInternalPmtField(dto?.ToEventId, fallbackTableId, new ColumnId("TO_MINED_EVENT_ID")),
            ThroughputTime: resolver.TryGetInternalPmtField(null, fallbackTableId, new ColumnId("THROUGHPUT_TIME")),
            FromStartTime: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId("FromStartTime")),
            ToEndTime: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId("ToEndTime")),
            FromCaseSequenceIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId("FromCaseSequenceIndex")),
            ToCaseSequenceIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId("ToCaseSequenceIndex")),
            WaitingTime: resolver.TryGetInternalPmtField(dto?.WaitingTime, fallbackTableId, new ColumnId("WAITING_TIME")),
            FromLeftIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId("FromLeftIndex")),
            FromRightIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId("FromRightIndex")),
            ToLeftIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId("ToLeftIndex")),
            ToRightIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId("ToRightIndex")),
            NextTransitionStartTime: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId("NextTransitionStartTime")),
            ModelOnly: resolver.TryGetInternalPmtField(null, fallbackTableId, new ColumnId("MODEL_ONLY")),
            EdgeId: resolver.TryGetInternalPmtField(null, fallbackTableId, new ColumnId("EDGE_ID")),
            TransitionConformance: resolver.TryGetInternalPmtField(null, fallbackTableId, new ColumnId("TRANSITION_CONFORMANCE")),
            TransitionFromCaseSequenceIndex: resolver.TryGetInternalPmtField(null, fallbackTableId, new ColumnId("FROM_CASE_SEQUENCE_INDEX")),
            TransitionToCaseSequenceIndex: resolver.TryGetInternalPmtField(null, fallbackTableId, new ColumnId("TO_CASE_SEQUENCE_INDEX"))
            );
    }

    /// <summary>
    /// Creates a ProcessTransitionsDefinition from a Table containing transition data
    /// </summary>
    /// <param name="transitionsTable">The table containing transition data</param>
    /// <param name="caseId">The case ID field</param>
    /// <param name="resolver">The app object resolver for resolving additional fields</param>
    /// <param name="dto">Optional DTO to use when resolving fields by external naming. If provided, the resolver will first attempt to use names from the DTO before falling back to standard column names.</param>
    /// <returns>A new ProcessTransitionsDefinition instance</returns>
    public static ProcessTransitionsDefinition FromTable(
        this Table transitionsTable,
        IField caseId,
        IAppObjectResolver resolver,
        ProcessTransitionsDefinitionDto? dto = null
    )
    {
        // Same case-link rule as FromDto, but every field is tied to this table's own id rather
        // than to MINED_TRANSITIONS, including the join-step fields built with
        // QmInternalFieldId(tableId, ...).
        var foreignKeyToCase = transitionsTable.ForeignKeys.FirstOrDefault(f => f.Reference.Id == caseId.Id);

        var tableId = transitionsTable.Id;

        return new ProcessTransitionsDefinition(
            TransitionId: transitionsTable.PrimaryKey ?? throw new BadProcessAppModelException(ErrorMessageKeys.MissingPrimaryKey, ("table", transitionsTable.Id)),
            CaseId: resolver.GetInternalPmtField(foreignKeyToCase?.Id, tableId, new ColumnId("CASE_ID")),
            FromNodeId: resolver.GetInternalPmtField(dto?.FromNodeId, tableId, new ColumnId("FROM_NODE_ID")),
            ToNodeId: resolver.GetInternalPmtField(dto?.ToNodeId, tableId, new ColumnId("TO_NODE_ID")),
            FromMinedEventId: resolver.GetInternalPmtField(dto?.FromEventId, tableId, new ColumnId("FROM_MINED_EVENT_ID")),
            ToMinedEventId: resolver.GetInternalPmtField(dto?.ToEventId, tableId, new ColumnId("TO_MINED_EVENT_ID")),
            ThroughputTime: resolver.TryGetInternalPmtField(null, tableId, new ColumnId("THROUGHPUT_TIME")),
            FromStartTime: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId(tableId, "FromStartTime")),
            ToEndTime: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId(tableId, "ToEndTime")),
            FromCaseSequenceIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId(tableId, "FromCaseSequenceIndex")),
            ToCaseSequenceIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId(tableId, "ToCaseSequenceIndex")),
            WaitingTime: resolver.TryGetInternalPmtField(dto?.WaitingTime, tableId, new ColumnId("WAITING_TIME")),
            FromLeftIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId(tableId, "FromLeftIndex")),
            FromRightIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId(tableId, "FromRightIndex")),
            ToLeftIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId(tableId, "ToLeftIndex")),
            ToRightIndex: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId(tableId, "ToRightIndex")),
            NextTransitionStartTime: resolver.GetOptionalColumnField(JoinTransitionsTableMaterializationStepService.QmInternalFieldId(tableId, "NextTransitionStartTime")),
            ModelOnly: resolver.TryGetInternalPmtField(null, tableId, new ColumnId("MODEL_ONLY")),
            EdgeId: resolver.TryGetInternalPmtField(null, tableId, new ColumnId("EDGE_ID")),
            TransitionConformance: resolver.TryGetInternalPmtField(null, tableId, new ColumnId("TRANSITION_CONFORMANCE")),
            TransitionFromCaseSequenceIndex: resolver.TryGetInternalPmtField(null, tableId, new ColumnId("FROM_CASE_SEQUENCE_INDEX")),
            TransitionToCaseSequenceIndex: resolver.TryGetInternalPmtField(null, tableId, new ColumnId("TO_CASE_SEQUENCE_INDEX"))
            );
    }

    /// <summary>
    /// Round-trip example: a definition built from a table with id T yields a DTO whose Table is T,
    /// and FromDto then finds that table first through TryGetTable. WaitingTime?.Id gives a null
    /// waiting-time id when the definition has none.
    /// </summary>
    public static ProcessTransitionsDefinitionDto ToDto(this ProcessTransitionsDefinition definition)
        => new(
            definition.TransitionsTable.Id,
            definition.FromNodeId.Id,
            definition.ToNodeId.Id,
            definition.FromMinedEventId.Id,
            definition.ToMinedEventId.Id,
            definition.WaitingTime?.Id);

    /// <summary>
    /// Tries three lookups in order: the DTO's own table id, then the joined mined-transitions
    /// table under its internal name, then the table of the CASE_ID field of MINED_TRANSITIONS. It
    /// returns null when all three fail, which makes FromDto return null.
    /// </summary>
    private static Table? GetTransitionsTableFromProcess(ProcessTransitionsDefinitionDto? dto, IAppObjectResolver resolver)
    {
        // A DTO whose table id the resolver cannot find falls through to the mined-transitions
        // lookups instead of failing.
        if (dto != null && resolver.TryGetTable(dto.Table, out var table))
        {
            return table;
        }

        var joinMinedTransitionsTableId = JoinProcessMinerDataMaterializationStepService.InternalName("MINED_TRANSITIONS");

        if (resolver.TryGetTable(joinMinedTransitionsTableId, out var minedTransitionsTable))
        {
            return minedTransitionsTable;
        }

        // Only the table of the resolved CASE_ID field is used; the field itself is discarded.
        var caseIdFieldId = resolver.TryGetInternalPmtField(null, "MINED_TRANSITIONS", new ColumnId("CASE_ID"));
        return caseIdFieldId?.Table;
    }
}
