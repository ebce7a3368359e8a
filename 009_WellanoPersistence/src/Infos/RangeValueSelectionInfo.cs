/*
 * Holds the lower and upper bounds of one range selection as strings.
 */
namespace Wellano.Persistence.Infos
{
    public readonly struct RangeValueSelectionInfo(string lowValue, string upperValue)
    {
        public string LowerValue { get; } = lowValue;
        public string UpperValue { get; } = upperValue;
    }
}
