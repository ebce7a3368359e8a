/*
 * Exposes the two fixed column names, Mapped and Original, of the string-to-int step.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public partial class StringToIntOptimizationMaterializationStepService
{
    public static string MappedColumnName => "Mapped";

    public static string OriginalColumnName => "Original";
}
