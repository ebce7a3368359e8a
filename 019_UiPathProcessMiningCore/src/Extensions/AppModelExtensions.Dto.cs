using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Extensions;

public static partial class AppModelExtensions
{
    public static IList<IProcessDto> GetProcesses(this AppModelDto appDto) => appDto.Data.Processes ?? new List<IProcessDto>();

    public static DataModelDto CreateDataModel(this AppModelDto appDto)
    {
        Dictionary<FieldId, TableDto> pkIdToTable;
        try
        {
            // ToDictionary throws ArgumentException on a repeated key, so an id field declared on
            // two tables is reported as a model error instead of a raw exception.
            pkIdToTable = appDto.Data.Tables.SelectMany(t => t.Fields.OfType<IdFieldDto>().Select(f => (f.Id, Table: t))).ToDictionary(x => x.Id, x => x.Table);
        }
        catch (ArgumentException)
        {
            throw new BadProcessAppModelException(ErrorMessageKeys.FieldInMultipleTables);
        }

        // Tables used as process transitions are left out of the data model; processes with no
        // transitions table add nothing here.
        string[] transitionsTables = [.. appDto.GetProcesses().OfType<ProcessDto>().Select(p => p.Transitions?.Table).Where(t => t is not null)];
        var dataModelTables = appDto.Data.Tables
                                    .Where(t => !transitionsTables.Contains(t.Id))
                                    .Select(t => new DataModelTableDto(
                                        t.Id,
                                        t.ForeignKeysFromReferences(pkIdToTable),
                                        t.Fields.OfType<IdFieldDto>().SingleOrDefault()?.Column
                                    ));

        var dataModel = new DataModelDto(new HashSet<DataModelTableDtoBase>(dataModelTables), appDto.GetProcesses().ToList());
        return dataModel;
    }

    public static void RemoveRedundantFields(this AppModelDto appModelDto, Dictionary<string, List<DatabaseColumnDto>> missingFields)
    {
        // As the MatAdoptDto still has us using the unique ids in terms of Jobs, an Event id for example (Attribute JobId),
        // would break if it exists on several tables.
        // But at this point, we just need to make sure that we don't have duplicate fields on different tables, so we can keep using the unique ids as before (Field map in the MaterializationEngine).
        // So, here we check if any of the missing fields we need to add already exists on another table,
        // if it does, we don't add it to the same table it was originally on
        var newFieldsToTable = missingFields.SelectMany(kvp => kvp.Value.Select(column => (column.Id, TableName:kvp.Key))).ToDictionary(item => item.Id, item => item.TableName);
        
        foreach (var t in appModelDto.Data.Tables)
        {
            // A field is dropped only when missingFields assigns its id to a different table;
            // fields assigned to their own table, or not listed, stay.
            var fieldsToRemove = t.Fields.Where(field =>
                    Utils.Utils.TryGetValue(newFieldsToTable, field.Id) is { } tableName
                    && tableName != t.Id
                )
                .ToList();

            // Removal runs over a separate list because changing t.Fields while enumerating it
            // would throw.
            foreach (var field in fieldsToRemove)
            {
                t.Fields.Remove(field);
            }
        }
    }
}
