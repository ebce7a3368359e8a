/*
 * Seven states numbered by declaration order, from New as 0 through Succeeded as 6.
 */
namespace UiPath.ProcessMining.Core.Entities
{
    public enum ExtractionStatus
    {
        New,
        Running,
        Success,
        RetryableError,
        NonRetryableError,
        Failed,
        Succeeded
    }
}
