/*
 * Column name strings for case identity and completion, kept as exact text.
 */
namespace UiPath.ProcessMining.Core.Constants
{
    public static class CaseColumns
    {
        public const string CaseId = "Case_ID";
        public const string CaseIsCompleted = "Is_completed";
    }
}
