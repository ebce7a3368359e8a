/*
 * Two states, New as 0 and Uploaded as 1, numbered by declaration order.
 */
namespace UiPath.ProcessMining.Core.Entities
{
    public enum ExtractionClientUsageStatus
    {
        New,
        Uploaded
    }
}
