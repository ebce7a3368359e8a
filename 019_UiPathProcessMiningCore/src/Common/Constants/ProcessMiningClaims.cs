/*
 * Holds claim and scope names as constant strings, so checks across the code compare against
 * identical text.
 */
namespace UiPath.ProcessMining.Core.Common.Constants
{
    public static class ProcessMiningClaims
    {
        public const string TenantId = "TenantId";
        public const string AccountId = "AccountId";
        public const string PartitionManagement = "PartitionManagement";

        /// <summary>
        /// Despite the Has prefix in its name, this constant holds only the scope value itself.
        /// </summary>
        public const string HasProcessMiningScope = "ProcessMining";

        public const string MessageBusSubscriber = "MB.Subscriber.ProcessMining";
        public const string ProcessMiningAgent = "ProcessMining.Agent";
        public const string ProcessMiningDataExtractor = "ProcessMining.DataExtractor";

        public const string Scope = "Scope";
    }
}
