/*
 * Builds each summary table name at compile time by joining the private prefix to a suffix. For
 * example, Model becomes Metadata_Model.
 */
namespace UiPath.ProcessMining.Core.Constants
{
    public static class DatasetSummaryTables
    {
        private const string Prefix = "Metadata_";

        public const string PrecomputedValues = Prefix + "PrecomputedValues";
        public const string MaterializationDetails = Prefix + "MaterializationDetails";
        public const string Model = Prefix + "Model";

    }
}
