using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.DataModel;

/// <summary>
/// The checks a user data model passes before it is saved: first its own structure (the same
/// whether or not warehouse columns are known), then its columns against the warehouse columns.
/// </summary>
public static class DataModelValidator
{
    /// <summary>
    /// Each table name once; each foreign key points to an object table of the model that has a
    /// primary key, and no table points twice to the same one. A model that passes these is built
    /// into an app as ingestion would, and what that build rejects is reported under its own key;
    /// a model whose table graph needs more direction changes than allowed is too complex.
    /// </summary>
    public static HashSet<MessageDetails> ValidateDataModelMessageDetails(
        AppModelDto app,
        DataModelDto model,
        DatabaseColumnsDto? databaseColumns,
        int allowedComplexity,
        IAppModelProviderService appModelProviderService)
    {
        var result = new HashSet<MessageDetails>();
        var tables = model.Tables.GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

        foreach (var name in model.Tables.GroupBy(t => t.Name).Where(g => g.Count() > 1).Select(g => g.Key))
        {
            result.Add(Message(ErrorMessageKeys.DuplicateTable, ("name", name)));
        }

        foreach (var table in model.Tables)
        {
            foreach (var foreignKey in table.ForeignKeys)
            {
                if (!tables.TryGetValue(foreignKey.Table, out var referenced))
                {
                    result.Add(Message(ErrorMessageKeys.MissingrequiredTable, ("name", foreignKey.Table)));
                }
                else if (referenced.Type != DataModelTableType.Object)
                {
                    result.Add(Message(ErrorMessageKeys.DisallowedReference, ("table", table.Name), ("reference", foreignKey.Table)));
                }
                else if (referenced.PrimaryKey is null)
                {
                    result.Add(Message(ErrorMessageKeys.MissingPrimaryKeyForTable, ("table", foreignKey.Table)));
                }
            }

            foreach (var reference in table.ForeignKeys.GroupBy(k => k.Table).Where(g => g.Count() > 1))
            {
                result.Add(Message(ErrorMessageKeys.MoreThanOneObjectReference, ("table", table.Name), ("reference", reference.Key)));
            }
        }

        // The app is built only from a model whose keys hold together, since building it assumes
        // they do.
        if (result.Count > 0)
        {
            return result;
        }

        try
        {
            var details = new MaterializationDetailsDto
            {
                IngestionVersion = IngestionVersionSet.CurrentVersion,
                DatabaseColumns = databaseColumns?.DatabaseColumns,
            };
            var appModel = appModelProviderService.FromDto(app, new AppModelDetails(details, model), internalPmtFieldsOptional: true);
            // Complexity needs two linked tables that are not event input tables.
            var linkedTables = appModel.Tables.Values.Count(t => !t.IsDeletedFromDataModel && !t.IsEventsInputTable
                                                                 && appModel.TableGraph.Edges(t).Count > 0);
            if (linkedTables > 1 && appModel.TableGraph.Complexity() is var complexity && complexity > allowedComplexity)
            {
                result.Add(Message(ErrorMessageKeys.ModelTooComplex,
                    ("complexity", complexity.ToString()), ("allowed", allowedComplexity.ToString())));
            }
        }
        catch (CustomException e)
        {
            result.Add(new MessageDetails(e.ErrorMessageKey, e.ErrorDetails));
        }

        return result;
    }

    /// <summary>
    /// Every table of the model except process tables must be in the warehouse. Its key columns
    /// (primary key, foreign keys, the event roles) must exist with a type their role can use, and
    /// a foreign key must have its primary key's type: these are errors. The app's other column
    /// fields on the table only warn, since a field whose column is gone or mistyped reads as NULL.
    /// </summary>
    public static IEnumerable<MessageDetails> ValidateDataModelColumns(
        AppModelDto app,
        DataModelDto model,
        DatabaseColumnsDto databaseColumns,
        IAppModelProviderService appModelProviderService)
    {
        ColumnDataType? TypeOf(string table, ColumnId column) =>
            databaseColumns.DatabaseColumns.TryGetValue(table)?.FirstOrDefault(c => c.Column == column)?.DataType;

        foreach (var table in model.Tables.Where(t => t is not DataModelProcessTableDto))
        {
            if (databaseColumns.DatabaseColumns.TryGetValue(table.Name) is null)
            {
                yield return Message(ErrorMessageKeys.MissingrequiredTable, ("name", table.Name));
                continue;
            }

            var keyColumns = KeyColumns(table).ToList();
            foreach (var (column, kind) in keyColumns)
            {
                if (CheckColumn(table.Name, column, kind, TypeOf(table.Name, column), ErrorMessageKeys.MissingColumnError,
                        ErrorMessageKeys.ColumnTypeIncorrectError) is { } message)
                {
                    yield return message;
                }
            }

            foreach (var foreignKey in table.ForeignKeys)
            {
                var primaryKey = model.Tables.FirstOrDefault(t => t.Name == foreignKey.Table)?.PrimaryKey;
                if (primaryKey is { } pk && TypeOf(table.Name, foreignKey.Column) is { } type
                                         && TypeOf(foreignKey.Table, pk) is { } pkType && type != pkType)
                {
                    yield return Message(ErrorMessageKeys.ForeignKeyMismatchesPrimaryKeyType,
                        ("table", table.Name), ("column", foreignKey.Column.Value), ("type", type.GetEnumMemberValue()),
                        ("reference", foreignKey.Table), ("referenceType", pkType.GetEnumMemberValue()));
                }
            }

            var fields = app.Data.Tables.FirstOrDefault(t => t.Id == table.Name)?.Fields.OfType<ColumnFieldDto>() ?? [];
            foreach (var field in fields.Where(f => !f.Column.IsKnownInternalPrefixed && keyColumns.All(k => k.Column != f.Column)))
            {
                if (CheckColumn(table.Name, field.Column, field.DataKind, TypeOf(table.Name, field.Column),
                        ErrorMessageKeys.MissingColumnWarning, ErrorMessageKeys.ColumnTypeIncorrectWarning) is { } message)
                {
                    yield return message;
                }
            }
        }
    }

    /// <summary>
    /// The columns a table's role in the model rests on, with the kind each must hold: an event
    /// role takes the kind of its process column.
    /// </summary>
    private static IEnumerable<(ColumnId Column, DataKind Kind)> KeyColumns(DataModelTableDtoBase table)
    {
        if (table.PrimaryKey is { } primaryKey)
        {
            yield return (primaryKey, DataKind.Id);
        }

        foreach (var foreignKey in table.ForeignKeys)
        {
            yield return (foreignKey.Column, DataKind.Reference);
        }

        if (table is not DataModelEventDto events)
        {
            yield break;
        }

        var roles = new (ColumnId? Column, ColumnId Role)[]
        {
            (events.ActivityColumn, EventLogColumns.Activity),
            (events.EndColumn, EventLogColumns.End),
            (events.StartColumn, EventLogColumns.Start),
            (events.UserColumn, EventLogColumns.User),
            (events.AutomatedColumn, EventLogColumns.Automated),
            (events.OrderColumn, EventLogColumns.Order),
            (events.ProcessingTimeColumn, EventLogColumns.ProcessingTime),
            (events.EventCostColumn, EventLogColumns.EventCost),
            (events.PtsJobIdColumn, EventLogColumns.PtsJobId),
            (events.ActionCenterTaskIdColumn, EventLogColumns.ActionCenterTaskId),
            (events.ParentEventIdColumn, EventLogColumns.ParentEventId),
        };
        foreach (var (column, role) in roles)
        {
            if (column is { } set)
            {
                yield return (set, ProcessColumns.AllColumns.Single(c => c.ColumnName == role).Kind);
            }
        }
    }

    private static MessageDetails? CheckColumn(string table, ColumnId column, DataKind kind, ColumnDataType? type,
        ErrorMessageKeys missing, ErrorMessageKeys typeIncorrect) =>
        type switch
        {
            null => Message(missing, ("table", table), ("column", column.Value)),
            { } t when !DatabaseTypeValidation.IsValidDatabaseTypeForFieldKind(t, kind) =>
                Message(typeIncorrect, ("table", table), ("column", column.Value), ("type", t.GetEnumMemberValue()), ("kind", kind.ToString())),
            _ => null,
        };

    private static MessageDetails Message(ErrorMessageKeys key, params (string Key, string Value)[] details) =>
        new(key, details.ToDictionary(d => d.Key, d => d.Value));
}
