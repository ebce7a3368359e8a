/*
 * Holds a process app's data, view, summary, optimization hints and schema version, and brings its
 * table list into line with a data model. ApplyDataModelToApp first builds a working copy of the
 * data model: process tables are added, and app tables the model lacks are kept with no foreign
 * keys. It then edits Data.Tables in place, adding missing tables and updating display names
 * first, then primary keys, then reference fields. Table creation must come first because the
 * later steps look up an app table for every model table and throw when none exists. Migrate
 * round-trips the record through JSON and a migrator, falling back to the input when anything
 * fails.
 */
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Apps;

public record AppModelDto
{
    public AppData Data { get; set; } = new();

    public Newtonsoft.Json.Linq.JObject View { get; set; } = [];

    public Newtonsoft.Json.Linq.JObject Summary { get; set; } = [];

    public IReadOnlyCollection<Optimizations.OptimizationHintDto> OptimizationHints { get; set; } = new List<Optimizations.OptimizationHintDto>();

    public int SchemaVersion { get; set; }

    public ConfigurableExtractionParametersDto ConfigurableExtractionParameters { get; set; }

    /// <summary>
    /// Returns the input unchanged when there is no ambient migration context. The data model is
    /// stored on that context before the migrator runs. Any exception thrown while serializing,
    /// migrating or parsing is caught, and the original dto is returned.
    /// </summary>
    public static AppModelDto Migrate(AppModelDto dto, DataModel.DataModelDto dataModel, Services.AppJsonMigration.IAppJsonMigrator migrator)
    {
        var ctx = Services.AppJsonMigration.MigrationContextAccessor.Current.Context;
        if (ctx is null)
            return dto;

        ctx.DataModelDto = dataModel;

        try
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(dto, new Newtonsoft.Json.JsonSerializerSettings
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
            });
            // Only the migrated JSON is used; the migrator's other two results are discarded.
            var (migratedJson, _, _) = migrator.Migrate(json, ctx);
            return FromJson(migratedJson);
        }
        catch
        {
            return dto;
        }
    }

    /// <summary>
    /// A JSON body that deserializes to null, such as the literal null, throws
    /// BadProcessAppModelException with the InvalidJsonModel key instead of returning null.
    /// </summary>
    public static AppModelDto FromJson(string model)
    {
        var dto = Newtonsoft.Json.JsonConvert.DeserializeObject<AppModelDto>(model)
                  ?? throw new Model.Exceptions.BadProcessAppModelException(
                      ExceptionHandling.ErrorMessageKeys.InvalidJsonModel,
                      new Dictionary<string, string> { ["message"] = "null dto" });

        return dto;
    }

    /// <summary>
    /// A null data model returns false and changes nothing. The reassigned dataModel is a new
    /// record built with `with`, so the caller's data model is not modified. The result is true
    /// when any step changed Data.
    /// </summary>
    public bool ApplyDataModelToApp(DataModel.DataModelDto dataModel, Services.Query.Services.MaterializationDetails.MaterializationDetailsDto materializationDetails)
    {
        if (dataModel == null)
            return false;

        var (modifiedDataModel, processDisplays) = AddProcessTablesToDataModel(dataModel);
        dataModel = modifiedDataModel;

        dataModel = DisconnectDeletedTables(dataModel);

        var updated = AddMissingTablesAndUpdateDisplayNames(dataModel.Tables, processDisplays);
        // The non-short-circuit `|=` makes every fix run even after an earlier step has already
        // reported a change.
        updated |= FixPrimaryKeys(dataModel.Tables, materializationDetails);
        updated |= FixReferenceFields(dataModel.Tables, materializationDetails);

        return updated;
    }

    /// <summary>
    /// Processes come from the data model, or from the app when the model has none. For each v1
    /// process with a transitions table, the matching app table becomes a model table: each
    /// reference field's column is a foreign key to the process's cases table, and its Id field's
    /// column is the primary key. SingleOrDefault throws if a table has more than one Id field.
    /// </summary>
    public (DataModel.DataModelDto dataModel, IDictionary<string, string> processDisplays) AddProcessTablesToDataModel(DataModel.DataModelDto dataModel)
    {
        var tables = dataModel.Tables.ToList();

        var processes = dataModel.Processes ?? this.GetProcesses();

        tables.AddRange(processes
            .OfType<ProcessDto>()
            .Where(p => p.Transitions?.Table is not null)
            .SelectMany(p => Data.Tables
                .Where(t => t.Id == p.Transitions.Table)
                .Select(t =>
                    new DataModel.DataModelTableDto(
                        t.Id,
                        t.Fields
                            .Where(f => f.DataKind == DataKind.Reference)
                            .OfType<ReferenceFieldDto>()
                            .Select(f => new DataModel.DataModelForeignKeyDto(p.Cases.Table, f.Column))
                            .ToHashSet(),
                        t.Fields
                            .OfType<IdFieldDto>()
                            .SingleOrDefault(f => f.DataKind == DataKind.Id)
                            ?.Column))));

        var v2Processes = processes.OfType<ProcessV2Dto>();

        var eventLogTableNames = v2Processes
            .Select(p => new MultiProcessTables(p.Id).EventLogTableName)
            .ToHashSet();

        // Event log tables of v2 processes are dropped here and added back below, so each appears
        // once, with a foreign key to the object table's primary key and EventId as key.
        tables = tables
            .Where(t => !eventLogTableNames.Contains(t.Name))
            .ToList();

        tables.AddRange(v2Processes
            .Select(p =>
            {
                // The object table is looked up in the incoming model, not the extended list. A
                // missing object table, or one without a primary key, throws
                // ProcessAppModelTableNotFoundException.
                var primaryTable = dataModel.Tables.FirstOrDefault(t => t.Name == p.Object.Table)
                    ?? throw new Model.Exceptions.ProcessAppModelTableNotFoundException(p.Object.Table);
                var primaryKey = primaryTable.PrimaryKey
                    ?? throw new Model.Exceptions.ProcessAppModelTableNotFoundException(p.Object.Table);
                var table = new MultiProcessTables(p.Id);
                return new DataModel.DataModelProcessTableDto(
                    table.EventLogTableName,
                    new HashSet<DataModel.DataModelForeignKeyDto>
                    {
                        new(primaryTable.Name, primaryKey),
                    },
                    Constants.EventLogColumns.EventId);
            }));

        // Process displays use a unique event log table per process: table, display
        var processDisplays = v2Processes
            .Select(p => (EventLogTableName: new MultiProcessTables(p.Id).EventLogTableName, Display: p.Display))
            .ToDictionary(e => e.EventLogTableName, e => e.Display);

        // Builds a new Tables set from the list, so entries that are equal as records collapse
        // into one.
        var newDataModel = dataModel with
        {
            Tables = new(tables)
        };

        return (newDataModel, processDisplays);
    }

    /// <summary>
    /// For each table name, Single throws unless exactly one app table has that id. The getter's
    /// field is used when it returns one; a null result falls back to a field built from the
    /// column's data type.
    /// </summary>
    public void AddMissingFields(
        Dictionary<string, List<Services.Query.Services.MaterializationDetails.DatabaseColumnDto>> missingFields,
        Func<Services.Query.Services.MaterializationDetails.DatabaseColumnDto, ColumnFieldDto> extraFieldGetter)
    {
        foreach (var (tableName, columns) in missingFields)
        {
            var modelTable = Data.Tables.Single(t => t.Id == tableName);

            foreach (var field in columns)
            {
                modelTable.Fields.Add(extraFieldGetter(field) ?? ColumnFieldDto.FromColumnDataType(field.DataType, field.Column, field.Id));
            }
        }
    }

    /// <summary>
    /// Null passes through unchanged. For example, ("PK_", "PK_Case") gives "Case", and "Case" is
    /// returned as is.
    /// </summary>
    private static string RemovePrefix(string prefix, string source) =>
        source is not null && source.StartsWith(prefix)
            ? source[prefix.Length..]
            : source;

    /// <summary>
    /// A reference field counts as faulty when its referenced field id is not a known primary key,
    /// or when the model table has no foreign key for that referenced table and column. Faulty
    /// fields are removed from the app table and returned, so the caller can reuse their ids or
    /// keep their columns as ordinal fields.
    /// </summary>
    private static List<ReferenceFieldDto> RemoveFaultyReferenceFields(
        DataModel.DataModelTableDtoBase modelTable,
        TableDto appTable,
        Dictionary<FieldId, string> appTableFromPrimaryKey,
        List<ReferenceFieldDto> existingReferenceFields)
    {
        var faultyReferenceFields = new List<ReferenceFieldDto>();

        foreach (var field in existingReferenceFields)
        {
            if (!appTableFromPrimaryKey.TryGetValue(field.Reference, out var referenceTable)
                || !modelTable.ForeignKeys.Contains(new DataModel.DataModelForeignKeyDto(referenceTable, field.Column)))
            {
                faultyReferenceFields.Add(field);
                _ = appTable.Fields.Remove(field);
            }
        }

        return faultyReferenceFields;
    }

    /// <summary>
    /// Each app table with no model table of the same name is added with no foreign keys and its
    /// current Id column as primary key. Later steps therefore keep that table's key but strip its
    /// reference fields.
    /// </summary>
    private DataModel.DataModelDto DisconnectDeletedTables(DataModel.DataModelDto dataModel)
    {
        return dataModel with
        {
            Tables = dataModel.Tables
                .Union(Data.Tables
                    .Where(table => !dataModel.Tables.Any(t => t.Name == table.Id))
                    .Select(table =>
                        new DataModel.DataModelTableDto(
                            table.Id,
                            [],
                            table.Fields
                                .OfType<IdFieldDto>()
                                .SingleOrDefault(f => f.DataKind == DataKind.Id)
                                ?.Column)))
                .ToHashSet()
        };
    }

    /// <summary>
    /// Adds the tables of <paramref name="dataModel"/> that are missing from the app and updates the display names for process tables.
    /// </summary>
    private bool AddMissingTablesAndUpdateDisplayNames(HashSet<DataModel.DataModelTableDtoBase> dataModel, IDictionary<string, string> processDisplays)
    {
        var updated = false;

        foreach (var modelTable in dataModel)
        {
            var table = Data.Tables.FirstOrDefault(t => t.Id == modelTable.Name);

            if (table is not null)
            {
                if (processDisplays.TryGetValue(modelTable.Name, out var display) && table.Display != display)
                {
                    updated = true;
                    // The table is replaced by a copy with the new display, which moves it to the
                    // end of the table list.
                    Data = Data with { Tables = [.. Data.Tables.Where(t => t.Id != table.Id), table with { Display = display }] };
                }
            }
            else
            {
                // When IsInternalName matches, the first two characters are dropped from the
                // display name. A process display overrides either choice.
                var displayName = Constants.QueryConstants.IsInternalName(modelTable.Name)
                    ? modelTable.Name["__".Length..]
                    : modelTable.Name;

                if (processDisplays.TryGetValue(modelTable.Name, out var display))
                    displayName = display;

                Data.Tables.Add(new TableDto(modelTable.Name, displayName, []));
                updated = true;
            }
        }

        return updated;
    }

    /// <summary>
    /// Prefers an extra field from the materialization details for this table and column whose id
    /// no app field uses yet. Next it tries a database column with the same rules; SingleOrDefault
    /// throws if several match. Otherwise a new id is generated. With null materialization details,
    /// the id is always generated.
    /// </summary>
    private FieldId ReuseQmFieldName(Services.Query.Services.MaterializationDetails.MaterializationDetailsDto materializationDetails, TableDto appTable, DataModel.ColumnId column)
    {
        var appFields = Data.Tables.SelectMany(t => t.Fields).ToList();

        return materializationDetails?.GetExtraFields()
                   .Where(ef => ef.Table == appTable.Id)
                   .Select(ef => ef.Field)
                   .FirstOrDefault(field => field.Column == column && !appFields.Any(f => f.Id == field.Id))?.Id
               ?? materializationDetails?.GetDatabaseColumns(appTable)
                   .SingleOrDefault(f => f.Column == column && !appFields.Any(af => af.Id == f.Id))?.Id
               ?? Services.Query.Services.MaterializationStep.Utils.GenerateAppJsonFieldId(appTable.Id, column);
    }

    private bool FixPrimaryKeys(
        HashSet<DataModel.DataModelTableDtoBase> dataModel,
        Services.Query.Services.MaterializationDetails.MaterializationDetailsDto materializationDetails)
    {
        var updated = false;

        // ToDictionary throws on duplicate app table ids, and the indexer below throws for a model
        // table with no app table.
        var appTablesFromQmTables = Data.Tables.ToDictionary(t => t.Id, t => t);

        foreach (var modelTable in dataModel)
        {
            var appTable = appTablesFromQmTables[modelTable.Name];
            var appTablePk = appTable.Fields.Where(f => f.DataKind == DataKind.Id).OfType<IdFieldDto>().FirstOrDefault();
            var newPrimaryKey = modelTable.PrimaryKey;
            // Nothing changes when the app's Id field already sits on the model's primary key
            // column. For example, if the app key is on A and the model key is on B, A is demoted
            // to an Ordinal field with the same id and "PK_" stripped from its display. B then
            // gets an Id field, displayed "PK_B" if a column field already uses B. A null model
            // key only demotes A.
            if (appTablePk is null || appTablePk.Column != newPrimaryKey)
            {
                if (appTablePk is not null)
                {
                    var pk = new ColumnFieldDto(appTablePk.Column, DataKind.Ordinal, appTablePk.Id, RemovePrefix("PK_", appTablePk.Display));
                    appTable.Fields.Add(pk);
                    appTable.Fields.Remove(appTablePk);
                    updated = true;
                }

                if (newPrimaryKey is not null)
                {
                    var currentPk = ReuseQmFieldName(materializationDetails, appTable, newPrimaryKey.Value);
                    var isDuplicate = appTable.Fields.OfType<ColumnFieldDto>().Any(f => f.Column == newPrimaryKey);
                    var pk = new IdFieldDto(newPrimaryKey.Value, currentPk, $"{(isDuplicate ? "PK_" : string.Empty)}{RemovePrefix(Constants.QueryConstants.KnownInternalPrefix, newPrimaryKey.Value.Value)}");
                    appTable.Fields.Add(pk);
                    updated = true;
                }
            }
        }

        return updated;
    }

    private bool FixReferenceFields(
        HashSet<DataModel.DataModelTableDtoBase> dataModel,
        Services.Query.Services.MaterializationDetails.MaterializationDetailsDto materializationDetails)
    {
        // Collects one Id field per app table, the one with the lowest field id. ToDictionary at
        // 295 throws if two tables share a primary key field id.
        var primaryKeys = Data.Tables.SelectMany(t => t.Fields.Select(f => new
        {
            field = f,
            table = t
        }))
            .Where(f => f.field.DataKind == DataKind.Id)
            .OrderBy(f => f.field.Id)
            .DistinctBy(f => f.table)
            .ToList();
        var appTableFromPrimaryKey = primaryKeys.ToDictionary(pk => pk.field.Id, pk => pk.table.Id);
        var primaryKey = primaryKeys.ToDictionary(pk => pk.table.Id, pk => pk.field);

        var updated = false;

        foreach (var modelTable in dataModel)
        {
            var appTable = Data.Tables.Single(appt => appt.Id == modelTable.Name);
            var existingReferenceFields = appTable.Fields.Where(f => f.DataKind == DataKind.Reference).OfType<ReferenceFieldDto>().ToList();
            var reusableReferenceFields = RemoveFaultyReferenceFields(modelTable, appTable, appTableFromPrimaryKey, existingReferenceFields);
            // Removing a faulty reference counts as an update even if nothing is added back.
            updated = updated || reusableReferenceFields.Count > 0;
            // The called method removes the reference fields it reuses from the list. Only the
            // leftovers are re-added below as Ordinal column fields, with "FK_" stripped from
            // their display.
            var missingFieldsAdded = AddMissingReferenceFields(modelTable, appTable, materializationDetails, appTableFromPrimaryKey,
                primaryKey, existingReferenceFields, reusableReferenceFields);
            updated |= missingFieldsAdded;

            foreach (var field in reusableReferenceFields)
            {
                var pk = new ColumnFieldDto(field.Column, DataKind.Ordinal, field.Id, RemovePrefix("FK_", field.Display));
                appTable.Fields.Add(pk);
            }
        }

        return updated;
    }

    private bool AddMissingReferenceFields(
        DataModel.DataModelTableDtoBase modelTable,
        TableDto appTable,
        Services.Query.Services.MaterializationDetails.MaterializationDetailsDto materializationDetails,
        Dictionary<FieldId, string> appTableFromPrimaryKey,
        Dictionary<string, FieldDto> appPrimaryKeyFromTable,
        List<ReferenceFieldDto> existingReferenceFields,
        List<ReferenceFieldDto> reusableFields)
    {
        var updated = false;

        foreach (var modelReferenceField in modelTable.ForeignKeys)
        {
            // An existing reference matches a model foreign key when its referenced primary key
            // resolves to the same table and it uses the same column. Only unmatched foreign keys
            // get a new field.
            if (!existingReferenceFields.Exists(rf => appTableFromPrimaryKey.TryGetValue(rf.Reference, out var referenceTable) && referenceTable == modelReferenceField.Table && rf.Column == modelReferenceField.Column))
            {
                // A referenced table without a known primary key throws
                // ProcessAppModelTableNotFoundException.
                var pk = appPrimaryKeyFromTable.TryGetValue(modelReferenceField.Table) ?? throw new Model.Exceptions.ProcessAppModelTableNotFoundException(modelReferenceField.Table);
                var field = ReuseQmFieldName(materializationDetails, appTable, modelReferenceField.Column);

                // When a removed faulty field used the same column, its id and display are reused
                // instead of the newly chosen id.
                var reusableField = reusableFields.Find(rf => rf.Column == modelReferenceField.Column);
                if (reusableField is not null)
                {
                    _ = reusableFields.Remove(reusableField);
                    field = reusableField.Id;
                }

                // The display comes from the reused field without "FK_", or else from the column
                // name.
                var newDisplay = RemovePrefix("FK_", reusableField?.Display) ?? modelReferenceField.Column.Value;

                // "FK_" is prefixed when a column field's column equals the display. For example,
                // an ordinal field on Case_ID gives the reference the display "FK_Case_ID".
                var isDuplicate = appTable.Fields.OfType<ColumnFieldDto>().Any(f => f.Column.Value == newDisplay);
                var reference = new ReferenceFieldDto(pk.Id, modelReferenceField.Column, field, $"{(isDuplicate ? "FK_" : string.Empty)}{newDisplay}");
                appTable.Fields.Add(reference);
                updated = true;
            }
        }

        return updated;
    }
}
