/*
 * Pairs a list of input file names with a list of optional table names.
 */
namespace UiPath.ProcessMining.Core.Dto
{
    public record InputFilesDto(
        List<string> InputFiles,
        List<string> OptionalTables
    );
}
