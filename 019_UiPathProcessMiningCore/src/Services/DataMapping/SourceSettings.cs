namespace UiPath.ProcessMining.Core.Services.DataMapping;

/// <summary>
/// How a source file is read: CSV format and, for incremental loads, the keys and timestamp.
/// </summary>
public record SourceSettings(
    FileEncoding Encoding,
    string FieldDelimiter,
    string LineEnding,
    string QuoteCharacter,
    string EscapeCharacter,
    IncrementalSettings IncrementalSettings);

public record IncrementalSettings(bool Enabled, string[] PrimaryKeyFields, string TimestampField);

/// <summary>
/// One data check of a mapped field: whether nulls count, and how severe a failing row is.
/// </summary>
public record DataCheckConfig(bool Nulls, Severity DataLoadIssueSeverity);

public record TextDataTypeSettings;

public record IntegerDataTypeSettings;

public record NumberDataTypeSettings;

public record BooleanDataTypeSettings;

public record DateDataTypeSettings(string DateFormatString);

public record DateTimeDataTypeSettings(string DateTimeFormatString);

public record AutodetectResponseDto(SourceSettings CsvFileParseSettings, IReadOnlyCollection<MappingField> Fields);
