/*
 * Turns a process DTO into a ProcessDefinition by looking up its tables and columns through the
 * resolver. FromDto first picks a table-naming scheme from the DTO's runtime type. It then
 * resolves the object table's primary key, which is passed to the cases, event log and transitions
 * mappings. A ProcessDto supplies its own cases, event log and transitions sections, while any
 * other DTO reaches them through MultiProcessTables names built from the process id. The
 * model-only, deviation and inefficiency parts are looked up by fixed internal column names, using
 * Try or optional lookups.
 */
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Apps;

public static class ProcessDefinitionExtensions
{
    /// <summary>
    /// One tables instance is shared by every helper so that the cases, deviation, inefficiency and
    /// transition lookups agree on table names; internalFieldsOptional is only forwarded to the
    /// event log mapping.
    /// </summary>
    public static ProcessDefinition FromDto(this IProcessDto process, IAppObjectResolver resolver, bool internalFieldsOptional)
    {
        // Every DTO that is not a ProcessDto gets per-process table names from its Id, even an
        // unsupported type, which fails only in the call on the next line.
        IProcessTables tables = process is ProcessDto ? new ProcessTables() : new MultiProcessTables(process.Id);
        // This must run before the event log and transitions steps, because both take the object
        // primary key it returns.
        var (objectId, casesDefinition) = GetObjectTableAndCasesDefinition(process, tables, resolver);
        var eventLog = GetEventLog(process, objectId, resolver, tables, internalFieldsOptional);
        return new ProcessDefinition(
            process.Id,
            process.Display,
            process.Miner,
            casesDefinition,
            eventLog,
            GetTransitions(process, objectId, tables, resolver),
            GetVariationDeviation(resolver, tables),
            GetEventLogModelOnly(resolver),
            GetTransitionsModelOnly(resolver),
            HighLevelEventsDefinition.GetOptional(resolver),
            HighLevelEventCasesDefinition.GetOptional(resolver),
            GetInefficiencies(resolver, tables),
            GetInefficiencyCases(resolver, tables));
    }

    /// <summary>
    /// Dispatches on the DTO's runtime type: the two versions differ in where the object table is
    /// named and which cases mapping receives the key.
    /// </summary>
    private static (IdField objectId, ProcessCasesDefinition casesDefinition) GetObjectTableAndCasesDefinition(IProcessDto process, IProcessTables processTables, IAppObjectResolver resolver)
        => process switch
        {
            ProcessDto p => GetObjectTableAndCasesDefinitionV1(p, processTables, resolver),
            ProcessV2Dto p => GetObjectTableAndCasesDefinitionV2(p, processTables, resolver),
            _ => throw new ArgumentOutOfRangeException(nameof(process), "Process type not supported")
        };

    private static (IdField objectId, ProcessCasesDefinition casesDefinition) GetObjectTableAndCasesDefinitionV1(ProcessDto process, IProcessTables processTables, IAppObjectResolver resolver)
    {
        var objectIdential = resolver.GetTable(process.Cases.Table);
        // A table without a primary key is rejected here, with the table id in the error, because
        // the key is needed by every mapping that follows.
        var objectId = objectIdential.PrimaryKey ?? throw new BadProcessAppModelException(ErrorMessageKeys.MissingPrimaryKey, ("table", objectIdential.Id));

        return (objectId, process.Cases.FromDto(objectId, processTables, resolver));
    }

    private static (IdField objectId, ProcessCasesDefinition casesDefinition) GetObjectTableAndCasesDefinitionV2(ProcessV2Dto processV2, IProcessTables processTables, IAppObjectResolver resolver)
    {
        var objectIdential = resolver.GetTable(processV2.Object.Table);
        var objectId = objectIdential.PrimaryKey ?? throw new BadProcessAppModelException(ErrorMessageKeys.MissingPrimaryKey, ("table", objectIdential.Id));

        // Unlike the first version, which receives the whole tables object, this cases mapping
        // receives only the MinedCases table name.
        return (objectId, processV2.Object.FromDto(objectId, processTables.MinedCases, resolver));
    }

    /// <summary>
    /// The cast to MultiProcessTables holds because FromDto creates that type for every DTO that is
    /// not a ProcessDto.
    /// </summary>
    private static ProcessEventLogDefinition GetEventLog(IProcessDto processDto, IdField objectId, IAppObjectResolver resolver, IProcessTables processTables, bool internalFieldsOptional) =>
        processDto is ProcessDto process
        ? process.EventLog.FromDto(objectId, resolver, internalFieldsOptional)
        : ProcessEventLogDefinitionExtensions.ForProcess(objectId, resolver, (MultiProcessTables)processTables, internalFieldsOptional);

    /// <summary>
    /// Transitions are optional for DTOs other than ProcessDto: the result is null when the
    /// resolver cannot find the Transitions table.
    /// </summary>
    private static ProcessTransitionsDefinition? GetTransitions(IProcessDto process, IdField objectId, IProcessTables processTables, IAppObjectResolver resolver) =>
        process is ProcessDto p
            ? p.Transitions.FromDto(objectId, resolver)
            : resolver.TryGetTable(processTables.Transitions, out var table)
                ? ProcessTransitionsDefinitionExtensions.FromTable(table, objectId, resolver)
                : null;

    /// <summary>
    /// The first six fields come from internal MINED_TRANSITIONS_MODEL_ONLY columns. The four index
    /// fields are resolved separately, from QmInternalFieldId ids through GetOptionalColumnField.
    /// </summary>
    private static ProcessTransitionsModelOnlyDefinition GetTransitionsModelOnly(IAppObjectResolver resolver) =>
        new(
            resolver.TryGetInternalPmtField(null, "MINED_TRANSITIONS_MODEL_ONLY", new ColumnId("TRANSITION_ID")),
            resolver.TryGetInternalPmtField(null, "MINED_TRANSITIONS_MODEL_ONLY", new ColumnId("CASE_ID")),
            resolver.TryGetInternalPmtField(null, "MINED_TRANSITIONS_MODEL_ONLY", new ColumnId("FROM_NODE_ID")),
            resolver.TryGetInternalPmtField(null, "MINED_TRANSITIONS_MODEL_ONLY", new ColumnId("TO_NODE_ID")),
            resolver.TryGetInternalPmtField(null, "MINED_TRANSITIONS_MODEL_ONLY", new ColumnId("FROM_MINED_EVENT_ID")),
            resolver.TryGetInternalPmtField(null, "MINED_TRANSITIONS_MODEL_ONLY", new ColumnId("TO_MINED_EVENT_ID")),
            resolver.GetOptionalColumnField(OldModelOnlyUtils.QmInternalFieldId("FromLeftIndex")),
            resolver.GetOptionalColumnField(OldModelOnlyUtils.QmInternalFieldId("FromRightIndex")),
            resolver.GetOptionalColumnField(OldModelOnlyUtils.QmInternalFieldId("ToLeftIndex")),
            resolver.GetOptionalColumnField(OldModelOnlyUtils.QmInternalFieldId("ToRightIndex")));

    private static ProcessEventLogModelOnlyDefinition GetEventLogModelOnly(IAppObjectResolver resolver)
    {
        // The prefix is used only for the parent node field, which is looked up by a prefixed
        // field id rather than by table and column.
        string prefix = QueryConstants.QmPrefixed("MINED_EVENTS_MODEL_ONLY");
        return new(
            resolver.TryGetInternalPmtField(null, "MINED_EVENTS_MODEL_ONLY", new ColumnId("CASE_ID")),
            resolver.TryGetInternalPmtField(null, "MINED_EVENTS_MODEL_ONLY", new ColumnId("NODE_ID")),
            resolver.TryGetInternalPmtField(null, "MINED_EVENTS_MODEL_ONLY", new ColumnId("MINED_EVENT_ID")),
            resolver.TryGetInternalPmtField(null, "MINED_NODES", new ColumnId("ACTIVITY")),
            resolver.TryGetInternalPmtField(null, "MINED_NODES", new ColumnId("NODE_TYPE")),
            resolver.TryGetInternalPmtField(new FieldId($"{prefix}_PARENT_NODE_ID")),
            resolver.TryGetInternalPmtField(null, "MINED_EVENTS_MODEL_ONLY", new ColumnId("INDIRECTLY_FOLLOWS_LEFT_INDEX")),
            resolver.TryGetInternalPmtField(null, "MINED_EVENTS_MODEL_ONLY", new ColumnId("INDIRECTLY_FOLLOWS_RIGHT_INDEX")));
    }

    /// <summary>
    /// The table name comes from processTables, so a ProcessDto and a multi-process DTO read
    /// deviations from different tables.
    /// </summary>
    private static ProcessVariationDeviationsDefinition GetVariationDeviation(IAppObjectResolver resolver, IProcessTables processTables)
        => new(
            resolver.TryGetInternalPmtField(null, processTables.VariationDeviations, new ColumnId("DEVIATION_ID")),
            resolver.TryGetInternalPmtField(null, processTables.VariationDeviations, new ColumnId("VARIATION_ID")),
            resolver.TryGetInternalPmtField(null, processTables.VariationDeviations, new ColumnId("DEVIATION")),
            resolver.TryGetInternalPmtField(null, processTables.VariationDeviations, new ColumnId("DEVIATION_TYPE")),
            resolver.TryGetInternalPmtField(null, processTables.VariationDeviations, new ColumnId("DEVIATION_METADATA")),
            resolver.TryGetInternalPmtField(null, processTables.VariationDeviations, new ColumnId("ACCEPTED")));

    /// <summary>
    /// The inefficiency fields come from the table named by processTables, so the two DTO kinds
    /// read different tables.
    /// </summary>
    private static InefficienciesDefinition GetInefficiencies(IAppObjectResolver resolver, IProcessTables processTables)
        => new(
            resolver.TryGetInternalPmtField(null, processTables.Inefficiencies, new ColumnId("INEFFICIENCY_ID")),
            resolver.TryGetInternalPmtField(null, processTables.Inefficiencies, new ColumnId("TYPE")),
            resolver.TryGetInternalPmtField(null, processTables.Inefficiencies, new ColumnId("INEFFICIENCY")),
            resolver.TryGetInternalPmtField(null, processTables.Inefficiencies, new ColumnId("PARENT_NODE_ID")));

    /// <summary>
    /// Inefficiency ids are paired with case ids from the InefficiencyCases table chosen by
    /// processTables.
    /// </summary>
    private static InefficiencyCasesDefinition GetInefficiencyCases(IAppObjectResolver resolver, IProcessTables processTables)
        => new(
            resolver.TryGetInternalPmtField(null, processTables.InefficiencyCases, new ColumnId("INEFFICIENCY_ID")),
            resolver.TryGetInternalPmtField(null, processTables.InefficiencyCases, new ColumnId("CASE_ID")));
}
