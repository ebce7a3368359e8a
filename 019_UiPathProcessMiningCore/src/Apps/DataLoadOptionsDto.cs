/*
 * Carries data-load choices: sample-data flag, file prefix and format, parsing options, extraction
 * parameters.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record DataLoadOptionsDto(bool? UseSampleData, string FilePrefix, string FileFormat, CsvFileFormatOptions FileFormatOptions,
    ConfigurableExtractionParametersDto ConfigurableExtractionParameters);
