/*
 * Builds and merges the data-mapping definitions that say how an extracted table lands in storage.
 * CreateInputMappingTable turns a connection table's schema plus the extraction choices into a
 * DataMappingTable, and each column goes through ConvertToMappingField, which picks a typed field
 * from the column's type name. MergeDataMappingTables then folds such new tables into an existing
 * set by source name. For tables that match, MergeDataMappingFields merges the fields, keeping
 * existing target names and the IsNotNull and IsUnique flags.
 */
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.ProcessMining.Core.Services.DataMapping;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

public static class DataMappingHelper
{
    public static DataMappingTable CreateInputMappingTable(
        ExtractionTable table,
        ConnectionTableDto sourceTable,
        bool isOnprem,
        IReadOnlyDictionary<string, bool> extractionSettings)
    {
        // Only fields that the settings include are kept, and a null field list becomes empty; an
        // empty result below means every source column is mapped. The query is lazy and runs again
        // on each later use.
        IEnumerable<ExtractionField> extractionFields = table.Fields?.Where(f => f.IsIncluded(extractionSettings)) ?? Array.Empty<ExtractionField>();
        // Incremental loading is on whenever the table has an IncrementalConfig. Key columns come
        // from the source table, or there are none if the table or its keys are null.
        IncrementalSettings incrementalSettings = new IncrementalSettings(table.IncrementalConfig != null, sourceTable?.Keys?.ToArray() ?? Array.Empty<string>(), table.IncrementalConfig?.IncrementalColumn);
        // On-premises output is read as semicolon-separated and all other output as
        // comma-separated, both UTF-8 with newline rows and double-quote quoting.
        SourceSettings sourceSettings = new SourceSettings(FileEncoding.Utf_8, isOnprem ? ";" : ",", "\n", "\"", null, incrementalSettings);
        List<MappingField> fields = new();
        // For example, with no included extraction fields every column of sourceTable is mapped,
        // and with only A and B included only A and B are mapped; a null sourceTable yields no
        // fields.
        bool isTableIncludeAll = !extractionFields.Any();
        foreach (ConnectionTableField sourceField in sourceTable?.Fields?.Values ?? new List<ConnectionTableField>())
        {
            // SingleOrDefault throws if two included extraction fields share this name. A match
            // lets its data type, optionality and destination name override the source column's
            // values.
            ExtractionField? extractionField = extractionFields.SingleOrDefault(f => f.Name == sourceField.Name);
            if (isTableIncludeAll || extractionField != null)
            {
                fields.Add(ConvertToMappingField(sourceField.Name, sourceField.DataType, sourceField.Name, false, extractionField));
            }
        }

        // Both names prefer DestinationName, so a table whose source name is X and destination is
        // Y is mapped as Y on both sides.
        DataMappingTable result = new DataMappingTable()
        {
            SourceName = table.DestinationName ?? table.SourceName,
            TargetName = table.DestinationName ?? table.SourceName,
            Source = SourceType.Blob,
            SourceSettings = sourceSettings,
            IsMandatory = !table.IsOptional,
            Fields = fields,
            ValidationType = null
        };

        return result;
    }

    /// <summary>
    /// Tables are matched by SourceName. On a match the existing record is kept, it takes the new
    /// table's settings, source, mandatory flag and validation type, and its fields are merged.
    /// Unmatched new tables are added, and existing tables missing from newTables stay as they
    /// were. Duplicate source names in existingTables make ToDictionary throw.
    /// </summary>
    public static IEnumerable<DataMappingTable> MergeDataMappingTables(IEnumerable<DataMappingTable> existingTables, IEnumerable<DataMappingTable> newTables)
    {
        var existingTablesBySourceName = existingTables.ToDictionary(t => t.SourceName, t => t);
        foreach (DataMappingTable newTable in newTables)
        {
            if (existingTablesBySourceName.TryGetValue(newTable.SourceName, out DataMappingTable? existingTable))
            {
                IReadOnlyCollection<MappingField> mergedFields = MergeDataMappingFields(existingTable.Fields, newTable.Fields);
                var merged = existingTable with
                {
                    SourceSettings = newTable.SourceSettings,
                    Source = newTable.Source,
                    IsMandatory = newTable.IsMandatory,
                    Fields = mergedFields,
                    ValidationType = newTable.ValidationType,
                };
                existingTablesBySourceName[newTable.SourceName] = merged;
            }
            else
            {
                existingTablesBySourceName[newTable.SourceName] = newTable;
            }
        }

        return existingTablesBySourceName.Values;
    }

    /// <summary>
    /// Maps a connector column type to the mapping type's enum member value, using the same groups
    /// as ConvertToMappingField but without lowercasing, so "INT" falls to the default and yields
    /// Text, as any unknown type does.
    /// </summary>
    public static string ToExtractionFieldDataType(this string connectionFieldDataType)
    {
        return connectionFieldDataType switch
        {
            "string" or "varchar" or "char" or "nvarchar" or "nchar" or "text" => MappingDataType.Text.GetEnumMemberValue(),
            "int" or "integer" or "bigint" or "smallint" or "tinyint" => MappingDataType.Integer.GetEnumMemberValue(),
            "decimal" or "numeric" or "float" or "real" or "double" or "number" => MappingDataType.Number.GetEnumMemberValue(),
            "bit" or "boolean" => MappingDataType.Boolean.GetEnumMemberValue(),
            "datetime" or "datetimeoffset" or "timestamp" => MappingDataType.DateTime.GetEnumMemberValue(),
            "date" => MappingDataType.Date.GetEnumMemberValue(),
            _ => MappingDataType.Text.GetEnumMemberValue(),
        };
    }

    /// <summary>
    /// The first pass matches fields by SourceName. The second pass matches an existing field's
    /// TargetName, or its SourceName when it has none, against a new field's TargetName, so a
    /// renamed source column with the same target replaces the old entry. Example: existing
    /// cust_id→CustomerId and new customer_id→CustomerId; pass one adds customer_id, then pass two
    /// rewrites it with target CustomerId and the old flags and removes cust_id.
    /// </summary>
    private static IReadOnlyCollection<MappingField> MergeDataMappingFields(IReadOnlyCollection<MappingField> existingFields, IReadOnlyCollection<MappingField> newFields)
    {
        var existingFieldsBySourceName = existingFields.ToDictionary(f => f.SourceName, f => f);
        foreach (MappingField newField in newFields)
        {
            if (existingFieldsBySourceName.TryGetValue(newField.SourceName, out MappingField? existingField))
            {
                // The rebuilt field takes the new type and optionality but keeps the existing
                // target name. IsNotNull and IsUnique are copied over because the conversion does
                // not set them.
                var merged = ConvertToMappingField(newField.SourceName, newField.DataType.ToString(), existingField.TargetName, !newField.IsMandatory, null);
                existingFieldsBySourceName[newField.SourceName] = merged with
                {
                    IsNotNull = existingField.IsNotNull,
                    IsUnique = existingField.IsUnique,
                };
            }
            else
            {
                existingFieldsBySourceName[newField.SourceName] = newField;
            }
        }

        // This map is built from the original existingFields, so the lookups in this pass do not
        // see what the first pass changed.
        var existingFieldByTargetName = existingFields.ToDictionary(f => f.TargetName ?? f.SourceName, f => f);
        foreach (MappingField newField in newFields)
        {
            if (existingFieldByTargetName.TryGetValue(newField.TargetName, out MappingField? existingField))
            {
                var merged = ConvertToMappingField(newField.SourceName, newField.DataType.ToString(), existingField.TargetName, !newField.IsMandatory, null);
                existingFieldByTargetName[newField.TargetName] = merged with
                {
                    IsNotNull = existingField.IsNotNull,
                    IsUnique = existingField.IsUnique,
                };
                existingFieldsBySourceName[newField.SourceName] = merged with
                {
                    IsNotNull = existingField.IsNotNull,
                    IsUnique = existingField.IsUnique,
                };

                if (existingField.SourceName != newField.SourceName)
                {
                    existingFieldsBySourceName.Remove(existingField.SourceName);
                }
            }
        }

        return existingFieldsBySourceName.Values;
    }

    private static MappingField ConvertToMappingField(string sourceFieldName, string sourceFieldDataType, string sourceFieldTargetName, bool optional, ExtractionField? extractionField)
    {
        // Types are compared after lowercasing, so NVARCHAR and nvarchar both give a text field. A
        // non-empty DataType on the extraction field wins over the source type.
        string dataType = string.IsNullOrEmpty(extractionField?.DataType) ? sourceFieldDataType.ToLowerInvariant() : extractionField.DataType.ToLowerInvariant();
        // With no extraction field the optional argument decides; for example, optional=false
        // gives a mandatory field.
        bool isMandatory = !(extractionField?.IsOptional ?? optional);
        // A non-empty DestinationName replaces both the source name and the target name.
        sourceFieldName = string.IsNullOrEmpty(extractionField?.DestinationName) ? sourceFieldName : extractionField.DestinationName;
        sourceFieldTargetName = string.IsNullOrEmpty(extractionField?.DestinationName) ? sourceFieldTargetName : extractionField.DestinationName;
        // Unrecognized types fall back to a text field, and date-time fields get the fixed format
        // yyyy-MM-dd HH:mm:ss.
        return dataType switch
        {
            "string" or "varchar" or "char" or "nvarchar" or "nchar" or "text" => new TextMappingField()
            {
                SourceName = sourceFieldName,
                TargetName = sourceFieldTargetName,
                IsMandatory = isMandatory,
            },
            "int" or "integer" or "bigint" or "smallint" or "tinyint" => new IntegerMappingField()
            {
                SourceName = sourceFieldName,
                TargetName = sourceFieldTargetName,
                IsMandatory = isMandatory,
            },
            "decimal" or "numeric" or "float" or "real" or "double" or "number" => new NumberMappingField()
            {
                SourceName = sourceFieldName,
                TargetName = sourceFieldTargetName,
                IsMandatory = isMandatory,
            },
            "bit" or "boolean" => new BooleanMappingField()
            {
                SourceName = sourceFieldName,
                TargetName = sourceFieldTargetName,
                IsMandatory = isMandatory,
            },
            "date" => new DateMappingField()
            {
                SourceName = sourceFieldName,
                TargetName = sourceFieldTargetName,
                IsMandatory = isMandatory,
            },
            "datetime" or "datetimeoffset" or "timestamp" => new DateTimeMappingField
            {
                SourceName = sourceFieldName,
                TargetName = sourceFieldTargetName,
                IsMandatory = isMandatory,
                DataTypeSettings = new DateTimeDataTypeSettings("yyyy-MM-dd HH:mm:ss"),
            },
            _ => new TextMappingField()
            {
                SourceName = sourceFieldName,
                TargetName = sourceFieldTargetName,
                IsMandatory = isMandatory,
            },
        };
    }
}
