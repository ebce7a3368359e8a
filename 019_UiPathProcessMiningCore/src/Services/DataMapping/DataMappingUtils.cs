/*
 * Converts data mapping tables and datasource records between forms: it writes a YAML sources
 * document, derives mapping fields and incremental ingestion info, and moves CSV source settings
 * to and from JSON params. It also validates and normalizes incoming mappings. All members are
 * static and stateless; the only shared data is the read-only array of rejected source extensions.
 * Validation reports every problem by throwing BadRequestException with key/value details, and
 * CheckForDuplicates is the common helper for the duplicate-name checks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Database;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace UiPath.ProcessMining.Core.Services.DataMapping;

public static class DataMappingUtils
{
    /// <summary>
    /// Matched against Path.GetExtension output with default string equality, so the comparison is
    /// case-sensitive and includes the leading dot.
    /// </summary>
    public static readonly string[] UnsupportedSourceNamePostfixes = new[] {".csv", ".tsv"};
    
    /// <summary>
    /// Each mapping table contributes its own TableAndColumnsInfo object. Automation table names
    /// follow as entries that carry only a name. The result is a single source group whose schema
    /// string is written verbatim; the serializer does not evaluate it.
    /// </summary>
    public static string TablesToSourcesYaml(IEnumerable<DataMappingTable> tables, IEnumerable<string> automationTables)
    {
        // Disabling aliases makes repeated objects serialize in full instead of as YAML anchors
        // and references.
        var importFileBuilder = new SerializerBuilder().DisableAliases()
            .WithNamingConvention(CamelCaseNamingConvention.Instance)
            .Build();

        var filledImportFile = new
        {
            version = 2,
            sources = new List<object>
            {
                new
                {
                    name = "sources",
                    schema = "{{ var('schema_sources', target.schema) }}",
                    tables = tables.Select(t => t.TableAndColumnsInfo()).Concat(automationTables.Select(t => new {name = t})),
                    quoting = new {database = true, schema = true, identifier = true}
                }
            }
        };

        return importFileBuilder.Serialize(filledImportFile);
    }
    
    /// <summary>
    /// Builds fields from the datasource's stored ingestion info, with source and target names kept
    /// identical. The event timestamp comes first as a datetime field using the stored format, and
    /// each primary key follows as an integer field. With no ingestion info the result is an empty
    /// array.
    /// </summary>
    public static MappingField[] ExtractFieldsFromDatasource(DatasourceDto datasource)
    {
        var fields = new List<MappingField>();
        
        var timestampFieldName = datasource.IngestionInfo?.EventTimestamp;
        if (timestampFieldName is not null)
        {
            fields.AddRange(
            [
                new DateTimeMappingField
                {
                    SourceName = timestampFieldName,
                    TargetName = timestampFieldName,
                    DataTypeSettings = new DateTimeDataTypeSettings(datasource.IngestionInfo?.EventTimestampFormat)
                }
            ]);
        }

        // An empty primary key array adds nothing.
        if (datasource.IngestionInfo?.PrimaryKeys is not null && datasource.IngestionInfo?.PrimaryKeys.Length != 0) 
        {
            fields.AddRange(
                datasource.IngestionInfo?.PrimaryKeys.Select(p => new IntegerMappingField {SourceName = p, TargetName = p})
            );
        }

        return fields.ToArray();
    }
    
    /// <summary>
    /// Returns null unless incremental settings exist and are enabled.
    /// </summary>
    public static PipelineIngestionInfoDto IngestionInfoFromMapping(DataMappingTable tableMapping) 
    { 
        var incrementalSettings = tableMapping.SourceSettings?.IncrementalSettings; 
        if (incrementalSettings is null || !incrementalSettings.Enabled) 
        { 
            return null; 
        } 
        // The cast throws if the matching field is not a datetime field; ValidateDataMapping
        // rejects that case on its non-load path. With a null TimestampField, no field matches.
        var timestampField = (DateTimeMappingField)tableMapping.Fields.FirstOrDefault(f => incrementalSettings.TimestampField is not null && f.SourceName == incrementalSettings.TimestampField); 
        // Falls back to an empty string when no field matches or the field has no format.
        var dateTimeFormat = timestampField?.DataTypeSettings?.DateTimeFormatString ?? string.Empty; 
        return new PipelineIngestionInfoDto(incrementalSettings.TimestampField, dateTimeFormat, incrementalSettings.PrimaryKeyFields); 
    }
    
    /// <summary>
    /// Inverse of IngestionInfoFromMapping: null info becomes disabled settings with no keys. An
    /// empty timestamp is turned back into null, so a null timestamp survives a round trip.
    /// </summary>
    public static IncrementalSettings IngestionInfoToIncrementalSettings(PipelineIngestionInfoDto ingestionInfo) => 
        new(ingestionInfo is not null, ingestionInfo?.PrimaryKeys ?? [], string.IsNullOrEmpty(ingestionInfo?.EventTimestamp) ? null : ingestionInfo.EventTimestamp);

    /// <summary>
    /// Blank delimiter and quote are replaced by the CSV defaults; escape, line ending and encoding
    /// are passed through unchanged. The FileFormat value already stored in the datasource's params
    /// is carried into the new JSON.
    /// </summary>
    public static string SourceSettingsToParams(SourceSettings sourceSettings, CreateDatasourceDto datasourceDto)
    {
        var fileFormatOptions = new FileFormatOptions(
            string.IsNullOrEmpty(sourceSettings.FieldDelimiter) ? CsvFileFormatOptions.Default.FieldDelimiter : sourceSettings.FieldDelimiter,
            string.IsNullOrEmpty(sourceSettings.QuoteCharacter) ? CsvFileFormatOptions.Default.FieldOptionallyEnclosedBy : sourceSettings.QuoteCharacter,
            sourceSettings.EscapeCharacter,
            sourceSettings.LineEnding,
            sourceSettings.Encoding);

        // Blank params yield an empty string here, not null. JSON that deserializes to null yields
        // null.
        var currentParams = string.IsNullOrWhiteSpace(datasourceDto.Params)
            ? string.Empty
            : JsonConvert.DeserializeObject<DatasourceParams>(datasourceDto.Params)?.FileFormat;

        return JsonConvert.SerializeObject(
            new DatasourceParams(currentParams, fileFormatOptions)
        );
    }

    /// <summary>
    /// Returns null for blank params or JSON that deserializes to null. Otherwise a missing
    /// encoding becomes Utf_8, a missing or empty delimiter or quote becomes the CSV default, and
    /// the last constructor argument is always null.
    /// </summary>
    public static SourceSettings ParamsToSourceSettings(string datasourceParams)
    {
        if (string.IsNullOrWhiteSpace(datasourceParams))
        {
            return null;
        }
        var p = JsonConvert.DeserializeObject<DatasourceParams>(datasourceParams);
        if(p is null)
        {
            return null;
        }

        return new SourceSettings(
            p.FileFormatOptions?.Encoding ?? FileEncoding.Utf_8,
            p.FileFormatOptions?.FieldDelimiter is { } l and not ""
                ? l
                : CsvFileFormatOptions.Default.FieldDelimiter,
            p.FileFormatOptions?.LineEnding,
            p.FileFormatOptions?.QuoteChar is { } m and not ""
                ? m
                : CsvFileFormatOptions.Default.FieldOptionallyEnclosedBy,
            p.FileFormatOptions?.EscapeChar,
            null
        );
    }
    
    /// <summary>
    /// Source settings are checked for every table before anything else. When UseInLoad is set,
    /// target names, IsMandatory, duplicate names, field details and extensions are enforced.
    /// Otherwise only source names and enabled incremental settings are checked.
    /// </summary>
    public static void ValidateDataMapping(DataMappingDto dataMapping)
    {
        foreach (var table in dataMapping.Tables)
        {
            ValidateSourceSettings(table.SourceSettings);
        }
        if (dataMapping.UseInLoad)
        {
            var tablesWithMissingValues = dataMapping.Tables
                .Where(t => string.IsNullOrEmpty(t.TargetName) || !t.IsMandatory.HasValue).ToArray();
            if (tablesWithMissingValues.Any())
                throw new BadRequestException(
                    ErrorMessageKeys.JsonNotUnderstandable,
                    ("reason", "missing value in table"),
                    ("tables", string.Join(", ", tablesWithMissingValues.Select(t => t.SourceName))));
             
            // SpecificationOnly tables are left out of the source-name check, so they may share a
            // source name. Target names are checked across all tables.
            CheckForDuplicates(
                ErrorMessageKeys.InputDataMappingDuplicateSourceTableNames,
                dataMapping.Tables.Where(t => t.ValidationType != ValidationType.SpecificationOnly)
                    .Select(table => table.SourceName));

            CheckForDuplicates(
                ErrorMessageKeys.InputDataMappingDuplicateTargetTableNames,
                dataMapping.Tables.Select(table => table.TargetName));

            foreach (var table in dataMapping.Tables)
            {
                ValidateDataMappingTableFields(table.TargetName, table.Fields);

                // Only the last extension counts: "events.csv" is rejected, but "events.csv.gz"
                // yields ".gz" and passes.
                if (UnsupportedSourceNamePostfixes.Contains(Path.GetExtension(table.SourceName)))
                    throw new BadRequestException(
                        ErrorMessageKeys.InputDataMappingUnsupportedSourceNamePostFix,
                        ("name", table.SourceName));
            }
        }
        else
        {
            // Outside load, only the source name is required; errors list target names because the
            // source names are the missing values.
            var tablesWithMissingValues = dataMapping.Tables
                .Where(t => string.IsNullOrEmpty(t.SourceName)).ToArray();
            if (tablesWithMissingValues.Any())
                throw new BadRequestException(
                    ErrorMessageKeys.JsonNotUnderstandable,
                    ("reason", "missing source name for table"),
                    ("tables", string.Join(", ", tablesWithMissingValues.Select(t => t.TargetName))));

            foreach (var table in dataMapping.Tables)
            {
                var incrementalSetting = table.SourceSettings?.IncrementalSettings;
                if (incrementalSetting is not null && incrementalSetting.Enabled)
                {
                    // An empty or null key name is rejected only when incremental loading is
                    // enabled.
                    if (incrementalSetting.PrimaryKeyFields.Any(f => string.IsNullOrEmpty(f)))
                        throw new BadRequestException(
                            ErrorMessageKeys.JsonNotUnderstandable,
                            ("reason", "invalid primary key for table"),
                            ("table", table.SourceName));
                    
                    // A null timestamp skips the timestamp checks, leaving a keys-only incremental
                    // setup.
                    if (incrementalSetting.TimestampField is not null)
                    {
                        var timestampField = table.Fields.Where(t => t.SourceName == incrementalSetting.TimestampField).FirstOrDefault() ??
                            throw new BadRequestException(
                                ErrorMessageKeys.JsonNotUnderstandable,
                                ("reason", "missing entry in fields for timestamp field for table"),
                                ("table", table.SourceName),
                                ("timestampField", incrementalSetting.TimestampField));

                        // Guarantees the cast in IngestionInfoFromMapping succeeds for mappings
                        // that passed this check.
                        if (timestampField is not DateTimeMappingField)
                        {
                            throw new BadRequestException(
                                ErrorMessageKeys.JsonNotUnderstandable,
                                ("reason", "timestamp field is not of type datetime for table"),
                                ("table", table.SourceName),
                                ("timestampField", incrementalSetting.TimestampField));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every field needs a target name plus explicit IsNotNull and IsUnique values. The error lists
    /// the offending fields by source name.
    /// </summary>
    public static void ValidateDataMappingTableFields(
        string tableName,
        IReadOnlyCollection<MappingField> fields)
    {
        var fieldsWithMissingValues = fields
            .Where(f => string.IsNullOrEmpty(f.TargetName) || f.IsNotNull is null || f.IsUnique is null)
            .ToArray();
        if (fieldsWithMissingValues.Any())
            throw new BadRequestException(
                ErrorMessageKeys.JsonNotUnderstandable,
                ("reason", "missing value in fields"),
                ("table", tableName),
                ("fields", string.Join(", ", fieldsWithMissingValues.Select(f => f.SourceName))));

        // As with tables, SpecificationOnly fields are exempt from the source-name duplicate check
        // but not from the target-name check.
        CheckForDuplicates(
            ErrorMessageKeys.InputDataMappingDuplicateSourceFieldNames,
            fields.Where(f => f.ValidationType != ValidationType.SpecificationOnly)
                .Select(field => field.SourceName),
            ("table", tableName));

        CheckForDuplicates(
            ErrorMessageKeys.InputDataMappingDuplicateTargetFieldNames,
            fields.Select(field => field.TargetName),
            ("table", tableName));
    }

    /// <summary>
    /// Null settings pass. A quote or escape value that is present must be exactly one character,
    /// so both "" and "''" are rejected.
    /// </summary>
    public static void ValidateSourceSettings(SourceSettings sourcesettings)
    {
        if (sourcesettings?.QuoteCharacter is not null && sourcesettings?.QuoteCharacter?.Length != 1)
        {
            throw new BadRequestException(
                ErrorMessageKeys.JsonNotUnderstandable,
                ("reason", "invalid QuoteCharacter"),
                ("QuoteCharacter", sourcesettings?.QuoteCharacter?.ToString() ?? "NULL"));
        }

        if (sourcesettings?.EscapeCharacter is not null && sourcesettings?.EscapeCharacter?.Length != 1)
        {
            throw new BadRequestException(
                ErrorMessageKeys.JsonNotUnderstandable,
                ("reason", "invalid EscapeCharacter"),
                ("EscapeCharacter", sourcesettings?.EscapeCharacter?.ToString() ?? "NULL"));
        }
    }

    /// <summary>
    /// Returns a new mapping without altering the input's tables. Each table is copied before its
    /// properties are reassigned.
    /// </summary>
    public static DataMappingDto SanitizeInputDataMapping(DataMappingDto dataMapping)
    {
        return dataMapping with
        {
            Tables = dataMapping.Tables.Select(t =>
            {
                // Assigning to this copy rather than to t keeps the caller's table objects
                // unchanged.
                var table = t with { };
                // An empty or single-space delimiter becomes the default, and an empty quote
                // becomes the default. The escape character is left as it is.
                table.SourceSettings = t.SourceSettings is not null
                    ? t.SourceSettings with
                    {
                        FieldDelimiter = string.IsNullOrEmpty(t.SourceSettings.FieldDelimiter) || t.SourceSettings.FieldDelimiter == " " 
                            ? CsvFileFormatOptions.Default.FieldDelimiter 
                            : t.SourceSettings.FieldDelimiter,
                        QuoteCharacter = string.IsNullOrEmpty(t.SourceSettings.QuoteCharacter) 
                            ? CsvFileFormatOptions.Default.FieldOptionallyEnclosedBy 
                            : t.SourceSettings.QuoteCharacter,
                    }
                    : null;

                table.Fields = t.Fields.Select(f =>
                {
                    switch (f)
                    {
                        // Matches only when both DataTypeSettings and its format string are
                        // non-null; otherwise the field falls to the default branch unchanged.
                        case DateTimeMappingField { DataTypeSettings.DateTimeFormatString: { } dateTimeFormat} datetime:
                        {
                            return datetime with { DataTypeSettings = new DateTimeDataTypeSettings(MigrateDatetimeFormat(dateTimeFormat)) };
                        }

                        case DateMappingField { DataTypeSettings.DateFormatString: { } dateFormat} date:
                        {
                            return date with { DataTypeSettings = new DateDataTypeSettings(MigrateDateFormat(dateFormat)) };
                        }

                        default:
                        {
                            return f;
                        }
                    }
                }).ToList();

                return table;
            })
        };
    }

    /// <summary>
    /// Exact, case-sensitive lookup. Formats without fractional seconds gain ".nnn", for example
    /// "mm/dd/yy hh:mm:ss AM/PM" becomes "mm/dd/yy hh:mm:ss.nnn AM/PM". Reordered year, day and
    /// month variants are rewritten to "yyyy-mm-dd hh:mm:ss.nnn", and any other string is returned
    /// unchanged.
    /// </summary>
    public static string MigrateDatetimeFormat(string datetimeFormatString) => datetimeFormatString switch
    {
        "yyyy-mm-dd hh:mm:ss" => "yyyy-mm-dd hh:mm:ss.nnn",
        "mm/dd/yy hh:mm:ss AM/PM" => "mm/dd/yy hh:mm:ss.nnn AM/PM",
        "yyyy-mm-ddThh:mm:ss+00:00" => "yyyy-mm-ddThh:mm:ss.nnn+00:00",
        "yyyy-dd-mm hh:mm:ss.nnn" => "yyyy-mm-dd hh:mm:ss.nnn",
        "mm-yyyy-dd hh:mm:ss.nnn" => "yyyy-mm-dd hh:mm:ss.nnn",
        "dd-yyyy-mm hh:mm:ss.nnn" => "yyyy-mm-dd hh:mm:ss.nnn",
        _ => datetimeFormatString
    };

    /// <summary>
    /// Reordered date variants become "yyyy-mm-dd", for example "dd-yyyy-mm" becomes "yyyy-mm-dd".
    /// Unknown formats are returned unchanged.
    /// </summary>
    public static string MigrateDateFormat(string dateFormatString) => dateFormatString switch
    {
        "yyyy-dd-mm" => "yyyy-mm-dd",
        "mm-yyyy-dd" => "yyyy-mm-dd",
        "dd-yyyy-mm" => "yyyy-mm-dd",
        _ => dateFormatString
    };

    /// <summary>
    /// Groups values with default string equality, which is case-sensitive. Null values form a
    /// group of their own, so two null names also count as duplicates. For example, "a","b","a"
    /// throws with duplicates "a".
    /// </summary>
    private static void CheckForDuplicates(ErrorMessageKeys key, IEnumerable<string> values, params (string key, string value)[] errorDetails)
    {
        var duplicates = values
            .GroupBy(value => value)
            .Where(group => group.Count() > 1);

        if (duplicates.Any())
        {
            // The caller's details come first, followed by the comma-joined duplicate values.
            throw new BadRequestException(key, errorDetails.Concat([("duplicates", string.Join(", ", duplicates.Select(t => t.Key)))]).ToArray());
        }
    }
}
