/*
 * FromDto and ForProcess each resolve the event log table and the user's event fields, then pass
 * them to Build, which fills every slot of the definition. FromDto uses the default ProcessTables
 * names and isV2 false. ForProcess uses the process's MultiProcessTables and isV2 true. In the
 * second format, throughput and cycle time are looked up as process fields and VariationId is
 * filled from the mined cases table. Build's local Mined function sets the order of every lookup:
 * miner output, then the user's field, then null or an exception.
 */
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// Builds the event log definition of a process. The columns the process miner writes are taken
/// from its mined tables, as JoinProcessMinerDataMaterializationStepService maps them, falling back
/// to the user's field; the other columns are the user's.
/// </summary>
public static partial class ProcessEventLogDefinitionExtensions
{
    /// <summary>
    /// The first app format: the user's fields are named in the dto.
    /// </summary>
    public static ProcessEventLogDefinition FromDto(this EventLogDefinitionDto dto, IdField objectId, IAppObjectResolver resolver, bool internalFieldsOptional)
    {
        var table = resolver.GetTable(dto.Table);
        // The `!` marks the eight fields that ProcessEventFields takes as non-null; ParentEventId,
        // PtsJobId and ActionCenterTaskId pass through as nullable.
        ColumnField? F(FieldId? id) => resolver.GetOptionalColumnField(id);
        // A fresh ProcessTables supplies the default mined table names, since the first format has
        // no per-process tables.
        return Build(table, objectId, resolver, new ProcessTables(), internalFieldsOptional, false,
            new ProcessEventFields(F(dto.Activity)!, F(dto.Order)!, F(dto.Start)!, F(dto.End)!, F(dto.User)!, F(dto.EventCost)!,
                F(dto.Automated)!, F(dto.ProcessingTime)!, F(dto.ParentEventId), F(dto.PtsJobId), F(dto.ActionCenterTaskId)),
            F(dto.ThroughputTime), F(dto.CycleTime), F(dto.CaseSequenceIndex), F(dto.NodeId), F(dto.NodeType), F(dto.EventState));
    }

    /// <summary>
    /// The second app format: the process's own event log table, whose standard columns are added
    /// to it when missing.
    /// </summary>
    public static ProcessEventLogDefinition ForProcess(IdField objectId, IAppObjectResolver resolver, MultiProcessTables tables, bool internalFieldsOptional)
    {
        var table = resolver.GetTable(tables.EventLogTableName);
        var fields = AddProcessFields(table, tables.EventLogTableName, resolver);
        // Case sequence index, node id, node type and event state pass as null. The first three
        // are then filled only from the mined events table, and EventState stays null.
        return Build(table, objectId, resolver, tables, internalFieldsOptional, true, fields,
            table.GetOptionalFieldByColumn(EventLogColumns.ThroughputTime), table.GetOptionalFieldByColumn(EventLogColumns.CycleTime),
            null, null, null, null);
    }

    private static ProcessEventLogDefinition Build(Table table, IdField objectId, IAppObjectResolver resolver, IProcessTables tables,
        bool internalFieldsOptional, bool isV2, ProcessEventFields user, ColumnField? throughputTime, ColumnField? cycleTime,
        ColumnField? caseSequenceIndex, ColumnField? nodeId, ColumnField? nodeType, ColumnField? eventState)
    {
        // The mined field comes first and the user's field second, as the resolver's own lookup does.
        ColumnField Mined(ColumnField? userField, string minedTable, string column, bool optional = false, bool isProcessField = false)
        {
            // Both branches compute the field id eagerly, even when the lookup succeeds, because
            // it is needed only for the exception message. The process-field lookup is given a
            // callback that returns null.
            var (found, id) = isProcessField
                ? (resolver.TryGetProcessField(null, minedTable, new ColumnId(column), (_, _, _) => null!), JoinProcessMinerUtils.GetProcessPmtFieldId(minedTable, new ColumnId(column)))
                : (resolver.TryGetInternalPmtField(null, minedTable, new ColumnId(column)), JoinProcessMinerUtils.GetInternalPmtFieldId(minedTable, new ColumnId(column)));
            // Resolution order is mined field, then user field, then null when the slot or all
            // internal fields are optional, else an exception. Example: with
            // internalFieldsOptional false and no mined IS_MICRO column, IsMicro throws with its
            // pmt field id.
            return found ?? userField ?? (optional || internalFieldsOptional ? null! : throw new ProcessAppModelFieldNotFoundException(id));
        }

        // The foreign key referencing the object's id field is only the fallback for CaseId. When
        // there is none, the mined CASE_ID must resolve.
        var caseId = table.ForeignKeys.FirstOrDefault(f => f.Reference.Id == objectId.Id);
        // A table without a primary key fails here before any field lookup. Order, User,
        // EventCost, Automated and ProcessingTime are taken from the user as they are, with no
        // mined lookup.
        return new ProcessEventLogDefinition(
            EventId: table.PrimaryKey ?? throw new BadProcessAppModelException(ErrorMessageKeys.MissingPrimaryKey, ("table", table.Id)),
            CaseId: Mined(caseId, tables.MinedEvents, ColumnKnownNames.CaseId),
            Activity: Mined(user.Activity, tables.MinedNodes, ColumnKnownNames.Activity),
            Order: user.Order,
            Start: Mined(user.Start, tables.MinedEvents, ColumnKnownNames.EventStart),
            End: Mined(user.End, tables.MinedEvents, ColumnKnownNames.EventEnd),
            User: user.User,
            EventCost: user.EventCost,
            Automated: user.Automated,
            CaseSequenceIndex: Mined(caseSequenceIndex, tables.MinedEvents, ColumnKnownNames.CaseSequenceIndex),
            NodeId: Mined(nodeId, tables.MinedEvents, ColumnKnownNames.NodeId),
            NodeType: Mined(nodeType, tables.MinedEvents, ColumnKnownNames.NodeType),
            ProcessingTime: user.ProcessingTime,
            ThroughputTime: Mined(throughputTime, tables.MinedEvents, ColumnKnownNames.ThroughputTime, isProcessField: isV2),
            CycleTime: Mined(cycleTime, tables.MinedEvents, ColumnKnownNames.CycleTime, isProcessField: isV2),
            EventState: eventState!,
            LeftIndex: Mined(null, tables.MinedEvents, ColumnKnownNames.IndirectlyFollowsLeftIndex),
            RightIndex: Mined(null, tables.MinedEvents, ColumnKnownNames.IndirectlyFollowsRightIndex),
            MinedEventId: Mined(null, tables.MinedEvents, ColumnKnownNames.MinedEventId),
            ParentEventId: user.ParentEventId!,
            ParentNodeId: Mined(null, tables.MinedNodes, ColumnKnownNames.ParentNodeId),
            PtsJobId: user.PtsJobId!,
            ActionCenterTaskId: user.ActionCenterTaskId!,
            IsMicro: Mined(null, tables.MinedEvents, ColumnKnownNames.IsMicro),
            // Mapped only when the miner writes it, so it is never required.
            EventConformance: Mined(null, tables.MinedEvents, ColumnKnownNames.EventConformance, optional: true),
            ModelOnly: Mined(null, tables.MinedEvents, ColumnKnownNames.ModelOnly),
            VariationId: isV2 ? Mined(null, tables.MinedCases, ColumnKnownNames.VariationId, optional: true) : null!);
    }
}
